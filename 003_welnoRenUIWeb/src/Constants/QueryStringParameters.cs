/*
 * Holds the key names of URL query string parameters, plus a few values expected for some keys, as
 * const strings that are inlined into referencing assemblies.
 */
namespace welnoRen.UI.Web.Constants
{
	/// <summary>
	/// Recognized query string parameters.
	/// </summary>
	public static class QueryStringParameters
	{
		public const string IndexParameter		= "index";
		public const string TypeParameter		= "type";
		/// <summary>
		/// ErrorModeParameterValue is the value paired with the "mode" key, just as OrderAscValue
		/// and OrderDescValue are the two values for the "order" key.
		/// </summary>
		public const string ErrorModeParameter	= "mode";
		public const string ErrorModeParameterValue = "passthrough";
		public const string SortParameter		= "sort";
		public const string OrderParameter		= "order";
		public const string OrderAscValue		= "asc";
		public const string OrderDescValue		= "desc";
		/// <summary>
		/// The paging key is the single letter "p".
		/// </summary>
		public const string PageParameter		= "p";
		public const string ListNameParameter	= "listname";
		public const string IdParameter			= "id";
		public const string MessagesParameter	= "messages";
		public const string PartNameParameter	= "partname";
		public const string MailingParameter	= "mlg";
		public const string Refresh				= "refresh";
	}
}
