/*
 * Final page of the duplicate check. It shows a summary of what was found for _checkedField, and
 * its OK button leaves through RedirectOnCancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Net.Mail;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using welnoRen.Model;
using ActivePlus;
using ActivePlus.Web.Controls;
using welnoRen.UI.Web.Controls;
using Ajax;

namespace welnoRen.UI.Web
{
    public partial class listcheckduplcongrats : ListCheckDuplBase
    {
        public listcheckduplcongrats()
        {
        	
        }
        protected Repeater _rpt;
        protected OkButton _btOk;
        protected string _sClass = "rptitem";

        #region Events
        //
        // Methods
        //
        protected void _btOk_Click(object sender, EventArgs e)
        {
            this.RedirectOnCancel();
        }
        protected void _rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Even item indexes get rptaltitem and odd ones rptitem; the repeater template reads
            // _sClass.
            this._sClass = ((e.Item.ItemIndex % 2 == 0) ? "rptaltitem" : "rptitem");
        }
        public override void DataBind()
        {
            // Unlike the confirm page, this check runs before base.DataBind.
            if (this._checkedField == null)
            {
                this.RedirectOnCancel();
            }

            base.DataBind();
            
            return;
        }
        #endregion
        #region Helpers
        protected string GetSummary()
        {
            if (0 == this.Duplicates.Count)
            {
                return string.Format(
                    welnoRen.Resources.Resource.GetString("LstCheckDuplCongratsNoDuplicatesFmt"),
                    this._checkedField);
            }
            else
            {
                // The total counts every position in every group; e.g. groups of 2 and 3 give 5.
                int nTotal = 0;
                foreach (List<int> dupl in this.Duplicates.Values)
                {
                    nTotal += dupl.Count;
                }
                return string.Format(
                    welnoRen.Resources.Resource.GetString("LstCheckDuplCongratsDuplicatesFmt"),
                    nTotal,
                    this._checkedField);
            }            
        }
        #endregion
    }
}
