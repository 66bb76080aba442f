/*
 * Panel that renders a note either as raw HTML or as encoded text with line breaks. Setting Text
 * or Html clears the other, and it renders with the CSS class "note".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using welnoRen.UI.Web;
using eWorld.UI;

namespace welnoRen.UI.Web.Controls
{
public class Note : Panel
{
	protected string _sText;
	protected string _sHtml;

	#region Public Properties
	public string Text
	{
		get
		{
			return _sText;
		}
		set
		{
			_sText = value;
			_sHtml = null;
		}
	}
	public string Html
	{
		get
		{
			return _sHtml;
		}
		set
		{
			_sHtml = value;
			_sText = null;
		}
	}
	/// <summary>
	/// Sets the text from a resource key. Unlike Text, it does not clear Html, and Html takes
	/// precedence at render.
	/// </summary>
	public string Resource
	{
		set
		{
			_sText = welnoRen.Resources.Resource.GetString(value); 
		}
	}
	#endregion

	#region Methods Override
	protected override void CreateChildControls()
	{
		Literal oLit = new Literal();
		string sHtml;
		// Html is written unencoded. Text is encoded first, then its newlines become <br>, so
		// "a<b\nc" renders as "a&lt;b<br>c".
		if(Html != null)
		{
			sHtml = Html;
		}
		else if(Text != null)
		{
			sHtml = HttpUtility.HtmlEncode(Text);
			sHtml = sHtml.Replace("\n","<br>");
		}
		else
		{
			sHtml = string.Empty;
		}
		oLit.Text = sHtml;
		this.Controls.Add(oLit);
		base.CreateChildControls();
	}

	protected override void AddAttributesToRender(HtmlTextWriter writer)
	{
		// Added on every render, before the base attributes.
		this.Attributes.Add("class","note");
		base.AddAttributesToRender (writer);
	}
	#endregion
}
}
