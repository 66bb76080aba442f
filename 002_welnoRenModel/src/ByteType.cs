namespace welnoRen.Model
{
	/// <summary>
	/// Unit of the size of a size condition; saved as "Bytes", "KB" or "MB".
	/// </summary>
	public enum ByteType
	{
		Byte,
		KiloByte,
		MegaByte
	}
}
