/*
 * Last page of the receiver import. It shows a summary of imported records and errors, and a
 * repeater that alternates row styles. The Finish button calls MoveSummary. Without a current
 * container, the page sends the user back to the list.
 */
using System;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;

namespace welnoRen.UI.Web
{
	public class importreceiverscongratulations : ImportReceiversPage
	{
		#region page life cicle
		protected void Page_Load(object sender, EventArgs e)
		{
			if (CurrentContainer == null)
			{
				// redirect back
				Response.Redirect(this.ProjectList.BuildUrl("list.aspx", true));
			}
		}

		protected void _btFinish_Click(object sender, EventArgs e)
		{
			try
			{
				MoveSummary();
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void _rpt_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			// _sClass holds the style of the row just bound: index 0 gives rptaltitem, 1 gives
			// rptitem, 2 gives rptaltitem, and so on.
			_sClass = (e.Item.ItemIndex % 2 == 0 ? "rptaltitem" : "rptitem");
		}
		
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// set focus
			_btFinish.Focus();
		}
		#endregion

		#region accessors
		protected string GetImportSummary()
		{
			// Both counts use the N0 format: group separators and no decimals. For example, 12345
			// shows as 12,345 under an English culture.
			return string.Format(Resource.GetString("LstImportSummaryFmt"),
				ImportedRecords.ToString("N0"), Errors.Count.ToString("N0"));
		}
		#endregion

		#region fields
		protected System.Web.UI.WebControls.Repeater _rpt;
		protected FinishButton _btFinish;
		protected string _sClass = "rptitem";
		#endregion
	}
}
