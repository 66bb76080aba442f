using System;
using System.Reflection;
using System.Web.UI;

using welnoRen.Model;
using welnoRen.Resources;


namespace welnoRen.UI.Web.Controls
{
	public class Copyright : Control
	{
		#region · Private attributes ·
		private static readonly string _version;
		private PrivateLabel _privateLabel;
		#endregion

		#region · Private methods ·
		#region static Copyright
		static Copyright()
		{
			_version = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
		}
		#endregion
		#endregion

		#region · Protected methods ·
		#region OnInit
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			this._privateLabel = Common.GetCurrentServer().PrivateLabel;
		}
		#endregion
		#region Visible
		public override bool Visible
		{
			// Visible depends only on the private label, so it needs OnInit to have run, and a
			// value assigned to Visible does not change what this getter returns.
			get { return !_privateLabel.HideCopyright; }
		}
		#endregion
		#region Render
		protected override void Render(HtmlTextWriter writer)
		{
			if(!Visible && _privateLabel.HideCopyright)
			{
				return;
			}

			// When the private label has its own HTML, it is written out as it is and replaces the
			// whole default line.
			if(_privateLabel.CopyrightHtmlValue != null)
			{
				writer.Write(_privateLabel.CopyrightHtmlValue);
				return;
			}


			string strIxrora = Resource.GetString("WelnorenName") + _version;
							
			writer.AddAttribute(HtmlTextWriterAttribute.Href, Resource.GetString("ProductWebSite"), true);
			writer.AddAttribute(HtmlTextWriterAttribute.Title, Resource.GetString("WelnorenWebSiteTitle"), true);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.Write(strIxrora);
			writer.RenderEndTag();
			writer.Write(" ");
			writer.Write(string.Format(Resource.GetString("CopyrightFmt"), DateTime.Today.Year));
			
			writer.AddAttribute(HtmlTextWriterAttribute.Href, Resource.GetString("CompanyWebSite"), true);
			writer.AddAttribute(HtmlTextWriterAttribute.Title, Resource.GetString("WebSiteTitle"), true);
			writer.RenderBeginTag(HtmlTextWriterTag.A);
			writer.Write(Resource.GetString("ActivePlusName"));
			writer.RenderEndTag();

			writer.Write(Resource.GetString("AllRightsReserved"));
		}
		#endregion
		#endregion
	}
}
