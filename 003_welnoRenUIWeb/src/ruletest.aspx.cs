using System;
using System.Web.UI.WebControls;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using FileUpload = ActivePlus.Web.Controls.FileUpload;
using TextArea = welnoRen.UI.Web.Controls.TextArea;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Page that runs the incoming rules against an uploaded message and shows the outcome in a
	/// text area.
	/// </summary>
	public class ruletest : IncomingBase
	{
		#region Members

		private string _sResult = null;
		protected FileUpload _fu;
		protected TextArea _txtTest;
		protected TestBar _sb;

		#endregion

		#region Events

		#region Codebehind events

		protected void Page_Init(object sender, EventArgs e)
		{
			// Cablage des events
			_sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(this.CancelButton_Click);
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_fu.Focus();
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			// _sResult is set only by _fu_FileReceived during the same request. Without an upload,
			// the text area receives null.
			_txtTest.Text = _sResult;
			DataBind();
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			// Back to default page
			KeepIncomingAndRedirect("incomingprocess.aspx");
		}
		#endregion

		#region Web events

		/// <summary>
		/// Handles the received event of a file (<see cref="FileUpload.FileReceived"/>)
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected void _fu_FileReceived(object sender, EventArgs e)
		{
			// Get the corresponding input stream
            using (System.IO.Stream istr = _fu.PostedFile.InputStream)
			{
				// Process nothing if the file is empty
				if (istr == null)
				{
					return;
				}

				// Copy the content in the array
				byte[] content = new byte[istr.Length];
				// The whole stream is read into a buffer sized to its length.
				istr.Read(content, 0, content.Length);
				istr.Close();

				// Make the text area visible
				_txtTest.Visible = true;
				// The text area is made visible before the simulated result is stored.
				_sResult = Mailing.SimulateIncomingMessage(content);
			}
		}
		#endregion

		#endregion
	}
}
