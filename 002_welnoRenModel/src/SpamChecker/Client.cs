#pragma warning disable 1591

namespace welnoRen.Model.SpamChecker 
{
	using System.Xml.Serialization;
	using System.Web.Services.Protocols;
	using System.Web.Services;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetReportCompletedEventHandler(object sender, GetReportCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetSpamCompletedEventHandler(object sender, GetSpamCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
    public delegate void GetSymbolsCompletedEventHandler(object sender, GetSymbolsCompletedEventArgs e);

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
	public delegate void IsSpamCompletedEventHandler(object sender, IsSpamCompletedEventArgs e);

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.9037.0")]
	public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);

}

#pragma warning restore 1591
