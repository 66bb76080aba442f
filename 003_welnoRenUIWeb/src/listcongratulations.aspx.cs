/*
 * Last step of the data-source wizard: Finish stores the wizard's list on the mailing, and
 * Previous steps back. When the wizard was entered for a receivers list or a black list, Finish
 * replaces that list by name when updating, or adds it otherwise. It then saves the mailing and
 * removes the CurrentListProperties session entry. Other entry points only mark the container
 * finished. In every case the handler then moves to the summary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using welnoRen.Model; 
using welnoRen.UI.Web.Controls;
using ActivePlus.Web.Controls;

namespace welnoRen.UI.Web
{
	public partial class listcongratulations : DataSourceWizardBase
	{
		protected PreviousButton _btPrevious;
		protected FinishButton _btNext;
		protected CancelButton _btCancel;

		public listcongratulations()
		{
		}
		#region Events

		protected void _btPrevious_Click(object sender, EventArgs e)
		{
		    try
		    {
                // The container is marked unfinished again before stepping back.
                this.CurrentContainer.IsFinished = false;
		        this.MovePrevious();
		    }
            catch (System.Threading.ThreadAbortException) {}
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
		}
        protected void _btNext_Click(object sender, EventArgs e)
        {
            try
            {
                // IsFinished is set before any branch, so it is set for every entry point.
                this.CurrentContainer.IsFinished = true;
                if (DataSourceWizardEntry.ReceiversList == this.CurrentContainer.EntryPoint)
                {
                    ReceiversList oReceiversList =
                        (ReceiversList) this.CurrentContainer.GetList(ListType.Receivers);
                    if (this.CurrentContainer.Updating)
                    {
                        Mailing.Receivers[oReceiversList.Name] = oReceiversList;
                    }
                    else
                    {
                        Mailing.Receivers.Add(oReceiversList);
                    }
                }
                else if (DataSourceWizardEntry.BlackList == this.CurrentContainer.EntryPoint)
                {
                    BlackList oBlackList = (BlackList)this.CurrentContainer.GetList(ListType.Blacklists);
                    if (this.CurrentContainer.Updating)
                    {
                        Mailing.BlackLists[oBlackList.Name] = oBlackList;
                    }
                    else
                    {
                        Mailing.BlackLists.Add(oBlackList);
                    }
                }
                if (DataSourceWizardEntry.ReceiversList == this.CurrentContainer.EntryPoint
                    || DataSourceWizardEntry.BlackList == this.CurrentContainer.EntryPoint)
                {
                    // The mailing is saved only for the two list entry points; others move to the
                    // summary without saving.
                    this.Mailing.Save();
                    this.Session.Remove("CurrentListProperties");
                }
                this.MoveSummary();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
			
		}
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// Focus goes to the Finish button so it is the default action.
			this._btNext.Focus();
		}
		#endregion

		protected string GetCongratulations()
		{
			// The message combines the list-type caption with "Updated" or "Added", chosen by the
			// container's Updating flag.
			string s1 = welnoRen.Resources.Resource.GetString(ProjectLists.ListType == ListType.Receivers ? "MailingListReceiversList" : "MailingListBlackList");
			string s2 = welnoRen.Resources.Resource.GetString(this.CurrentContainer.Updating ? "Updated" : "Added");
			return string.Format( welnoRen.Resources.Resource.GetString("MailingListCongrats"), s1, s2);
		}
	}
}
