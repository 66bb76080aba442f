/*
 * Settings page for a project's rendering options: language, charset, message dating, description,
 * error ratio, and the duplicate and existing-receiver filters. Page_Init wires the save bar
 * buttons, and PreRender registers each edited control with the save bar and focuses the charset
 * list. Saving copies the posted values into Mailing.Render and Mailing.Header, saves the mailing,
 * refreshes the preview and reloads the page. Cancel only reloads.
 */
#region "Using"
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web;
using welnoRen.Model;
using ActivePlus.Web.Controls;
using HtmlEncoder = welnoRen.UI.Web.Controls.HtmlEncoder;
using TextBox = welnoRen.UI.Web.Controls.TextBox;
#endregion

namespace welnoRen.UI.Web
{
	public class project : ProjectPageBase
	{
		protected CharsetDropDown _ddlCharset;
		protected LanguageDropDown _ddlLanguage;
		protected MailerRenderDropDown _ddlMailDate;
		protected MemoTextBox _txtDescription;
		protected ImageCheckBox _chkRenderOne;
		protected ImageCheckBox _chkNoRenderDuplicates;

		protected ImageCheckBox _chkNoRenderExisting;
		protected ImageCheckBox _chkRenderNoExistingExcude;
		protected TextBox _txtRenderNoExistinMaxAge;
		protected HtmlEncoder _lblMaxAgeDays;
		protected HtmlEncoder HtmlEncoder2;
		
		protected TextBox _txtMaxErrorRatio;

		protected SaveBar _sb;



		// -- Member Properties --


		protected string LanguageID
		{
			get
			{
				ListItemCollection c = this._ddlLanguage.Items;
				// When the stored locale is not offered, it falls back first to the current UI
				// culture's LCID, then to the first item, and otherwise to null. Example: stored
				// 1036 is missing and 1033 is listed under a 1033 UI culture, so "1033" is
				// returned.
				ListItem item = c.FindByValue(Mailing.Render.LocaleId.ToString());

				if (item == null)
				{
					string currentLocaleID = System.Globalization.CultureInfo.CurrentUICulture.LCID.ToString();
					
					if (c.FindByValue(currentLocaleID) != null)
						return currentLocaleID;
					
					if (c.Count > 0)
						return c[0].Value;
				}

				if (item == null)
					return null;
				
				return item.Value;
			}
		}


		protected int RenderNoExistingMaxDays
		{
			get
			{
				// The age is stored in seconds and shown in days. For example, 172800 seconds
				// gives 2, and any remainder is truncated.
				return Mailing.Render.NoExistingMaxAge / (60 * 60 * 24);
			}
		}


		// -- Member Events --


		protected void Page_Init(Object sender, EventArgs e)
		{
			this._sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
			this._sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}


		protected void Page_PreRender(Object sender, EventArgs e)
		{
			this._sb.RegisterControl(this._ddlCharset);
			this._sb.RegisterControl(this._ddlLanguage);
			this._sb.RegisterControl(this._ddlMailDate);
			this._sb.RegisterControl(this._txtDescription);
			this._sb.RegisterControl(this._txtMaxErrorRatio);
			this._sb.RegisterControl(this._chkRenderOne);
			this._sb.RegisterControl(this._chkNoRenderExisting);
			this._sb.RegisterControl(this._chkRenderNoExistingExcude);
			this._sb.RegisterControl(this._txtRenderNoExistinMaxAge);
			this._sb.RegisterControl(this._chkNoRenderDuplicates);
			
			this._ddlCharset.Focus();
		}


		private void SaveButton_Click(Object sender, EventArgs e)
		{
			try
			{
				ProjectPreview.Refresh();

				// Save UI values into the Project

				NameValueCollection f = Request.Form;
				Mailing.Project.Description = f[this._txtDescription.UniqueID];

				welnoRen.Model.Render render = Mailing.Render;
				render.LocaleId = int.Parse(this._ddlLanguage.SelectedValue);
				render.CodePage = int.Parse(this._ddlCharset.SelectedValue);
				// Checkbox state is read from the raw form, where a checked box posts "on" and an
				// unchecked one posts nothing.
				render.SplitReceivers = f[_chkRenderOne.UniqueID] == "on";
				// This checkbox means "don't render duplicates", so its value is inverted when
				// stored.
				render.RenderDuplicates = f[_chkNoRenderDuplicates.UniqueID] != "on";
				render.NoExisting = (this._chkNoRenderExisting as CheckBox).Checked;

				if (render.NoExisting && (this._chkRenderNoExistingExcude as CheckBox).Checked)
				{
					Int32 r;
					Int32.TryParse(_txtRenderNoExistinMaxAge.Text, out r);
					// Days are converted back to seconds, and unparsable text leaves r at 0. The
					// max age is kept only when both boxes are checked; otherwise it is reset to
					// 0.
					render.NoExistingMaxAge = r * (60 * 60 * 24);
				}
				else
					render.NoExistingMaxAge = 0;

				Int32 p;
				// The error ratio is a percentage clamped to 0–100: 150 becomes 100, -5 becomes 0,
				// and non-numeric text becomes 0.
				if (Int32.TryParse(this._txtMaxErrorRatio.Text, out p))
				{
					if (p < 0)
						p = 0;
					else if (p > 100)
						p = 100;
				}
				else
					p = (Int32)0;

				render.MaxErrorRatio = p;

				// this one is not actually a Render property, but we have to store it somewhere
				Mailing.Header.MessageDating = (MessageDateSet)Enum.Parse(typeof(MessageDateSet), f.Get(this._ddlMailDate.UniqueID));

				// Save the Project
				Mailing.Save();
				// Refreshed again after the save so the preview uses the saved settings.
				ProjectPreview.Refresh();
				Common.ReloadPage();
			}
			catch (System.Threading.ThreadAbortException) {}
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}


	    private static void CancelButton_Click(Object sender, EventArgs e)
	    {
			Common.ReloadPage();
		}


	}
}
