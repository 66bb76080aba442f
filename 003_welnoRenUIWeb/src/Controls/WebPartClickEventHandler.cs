using System;
using System.Diagnostics.CodeAnalysis;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Represents the method that will handle the <see cref="WebPartManager.WebPartClick"/>
	/// event raised by the webpart manager.
	/// Event handler invoked before a WebPart is going to be opened or closed.
	/// </summary>
	/// <param name="e"><see cref="WebPartClickEventArgs"/></param>
	public delegate void WebPartClickEventHandler(Object sender, WebPartClickEventArgs e);
}
