/*
 * Shows the final wizard step: a summary built from the Rows count and the checked field, with OK
 * returning via RedirectOnCancel.
 */
using System;
using System.Data;

using ActivePlus.Web.Controls;
using welnoRen.Resources;

namespace welnoRen.UI.Web
{
	public class listcheckaddrcongrats : welnoRen.UI.Web.Controls.ListCheckAddrBase
	{
		protected System.Web.UI.WebControls.Repeater _rpt;
		protected welnoRen.UI.Web.Controls.OkButton _btOk;

		protected void _btOk_Click(object sender, System.EventArgs e)
		{
			this.RedirectOnCancel();
		}

		protected void _rpt_ItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			// Alternates row styling, with the first item getting rptaltitem.
			_sClass = (e.Item.ItemIndex%2 == 0)?"rptaltitem":"rptitem";
		}

		public override void DataBind()
		{
			//Redirect if no field has been chosen via the first
			//wizard page
			if(_checkedField == null)
			{
				RedirectOnCancel();
			}

			//after the redirect-checks in case no field has been passed
			base.DataBind();
		}

		protected string GetSummary()
		{
			// Chooses the zero, singular or plural format; the last two also receive the count.
			if(Rows.Count == 0)
			{
				return String.Format(
					Resource.GetString("LstCheckAddrCongratsNoInvalidEmailFmt"),
					_checkedField);
			}
			else if(Rows.Count == 1)
			{
				return String.Format(
					Resource.GetString("LstCheckAddrCongratsSingularEmailFmt"),
					Rows.Count, _checkedField);
			}
			else
			{
				return String.Format(
					Resource.GetString("LstCheckAddrCongratsPluralEmailFmt"),
					Rows.Count, _checkedField);
			}
		}

		protected string _sClass = "rptitem";
	}
}
