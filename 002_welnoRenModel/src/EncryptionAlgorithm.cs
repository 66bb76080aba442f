namespace welnoRen.Model
{
	/// <summary>
	/// Definizione degli algoritmi di cifratura utilizzabili
	/// </summary>
	public enum EncryptionAlgorithm
	{
		/// <summary>
		/// 3DES (FIPS 46-3) con chiave di lunghezza 168 bit
		/// </summary>
		Bit168_3DES, 
		/// <summary>
		/// DES (FIPS 46-3) con chiave di lunghezza 56 bit
		/// </summary>
		Bit56_DES, 
		/// <summary>
		/// RSA RC4 con chiave di lunghezza 128 bit
		/// </summary>
		Bit128_RSARC4, 
		/// <summary>
		/// RSA RC4 con chiave di lunghezza 56 bit
		/// </summary>
		Bit56_RSARC4, 
		/// <summary>
		/// RSA RC4 con chiave di lunghezza 40 bit
		/// </summary>
		Bit40_RSARC4, 
		/// <summary>
		/// RSA RC2 con chiave di lunghezza 128 bit
		/// </summary>
		Bit128_RSARC2, 
		/// <summary>
		/// RSA RC2 con chiave di lunghezza 56 bit
		/// </summary>
		Bit56_RSARC2, 
		/// <summary>
		/// RSA RC2 con chiave di lunghezza 40 bit
		/// </summary>
		Bit40_RSARC2
	}
}
