/*
 * Lets the user edit the project's global script in a text area. The area shows ContainerText, and
 * the Save bar watches it for changes. Save writes the text back to ProjectGlobal.GlobalScript,
 * saves the mailing and reloads the page. Cancel only reloads, so unsaved edits are dropped.
 */
using System;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	public class globalscript : ProjectPageBase
	{
		#region fields
		protected TextArea _txtContainer;
		protected SaveBar _sb;
		#endregion

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}
		
		protected override void OnPreRender(EventArgs e)	
		{
			base.OnPreRender(e);
			
			// register controls to monitor their changes
			_sb.RegisterControl(_txtContainer);

			// begins
			_txtContainer.Focus();
		}
		
		#region accessors
		protected string ContainerText
		{
			get { return this.ProjectGlobal.GlobalScript.Script; }
		}
		#endregion

		#region Events
		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				this.ProjectGlobal.GlobalScript.Script = _txtContainer.Text;
				// The script is set on the model before Mailing.Save, so the save stores the new
				// text. A ThreadAbortException, raised when a request is ended early, is swallowed
				// below. Any other failure goes to RedirectError.
				Mailing.Save();

				// refresh page
				Common.ReloadPage();
			}
			catch(System.Threading.ThreadAbortException)
			{
				// intentionally left blank
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			// reload all the page
			Common.ReloadPage();
		}
		#endregion

	}
}
