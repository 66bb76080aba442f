namespace welnoRen.Model
{
	/// <summary>
	/// Whether a new column gets an index, and whether that index is unique.
	/// </summary>
	public enum ColumnIndexation
	{
		No,
		Duplicates,
		WithoutDuplicates
	}
}
