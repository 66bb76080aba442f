namespace welnoRen.UI.Web
{
	/// <summary>
	/// Enumerated type for data source (<see cref="welnoRen.Model.DataSourceType"/>).
	/// </summary>
	public enum DataSourceType
	{
		/// <summary>
		/// defines the indexes in the PROVIDER property
		/// </summary>
		Excel = 0,
		/// <summary>
		/// These values index the PROVIDER property, so reordering or renumbering them shifts every
		/// lookup.
		/// </summary>
		Access = 1,
		Text = 2,
		NoDatabase = 3,
		Ado = 4,
		Import = 5,
		Xml = 6,
		Pixi = 7,
		welnoRenOptInService = 8,
		SharedList = 9
	}
}
