/*
 * Wizard step in which the user chooses between the current filter and the other option for a
 * tracking export. SaveData stores only whether rbCurrent is checked, in
 * CurrentConfigurator.UseUserFilter. Both buttons save before they navigate. Next sends errors to
 * NavigateError, while Previous discards any exception.
 */
#region Using directives

using welnoRen.Model.Tracking;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Tracking;
using welnoRen.UI.Web.Util;
using System;
using welnoRen.Resources;
using System.Resources;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Web;
using System.Web.Hosting;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using welnoRen.Model;
using welnoRen.Model.Messaging;
using welnoRen.Model.Messaging.Messages;
using welnoRen.UI.Web;
using ActivePlus.Web;
using ActivePlus.Web.Configuration;
using ActivePlus.Web.Controls;
using welnoRen.UI.Web.Constants;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class trackingexportfilter : TrackingExportBase
    {
        #region Controls -----

        #region Controls generated -----
        protected System.Web.UI.WebControls.RadioButton rbCurrent;
        protected System.Web.UI.WebControls.RadioButton rbDefault;
        protected PreviousButton btPrevious;
        protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace2;
        protected NextButton btNext;
        protected ActivePlus.Web.Controls.HtmlWhitespace HtmlWhiteSpace1;
        protected CancelButton btCancel;
        #endregion Controls generated -----

        #endregion Controls -----

        #region Web Form event handlers

        protected void btPrevious_Click(Object sender, EventArgs e)
        {
            try
            {
                // Errors while saving or moving back are caught and discarded, so the user simply
                // stays on the page.
                SaveData();
                NavigatePrevious();
            }
            catch (Exception) { }
        }

        protected void btNext_Click(Object sender, EventArgs e)
        {
            try
            {
                SaveData();
                NavigateNext();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                NavigateError(ex);
            }
        }

        #endregion Web Form event handlers

        #region TrackingExportBase implementation

        protected override void SaveData()
        {
            // Only rbCurrent is read; whether rbDefault is checked or neither button is checked,
            // false is stored.
            CurrentConfigurator.UseUserFilter = rbCurrent.Checked;
        }

        #endregion TrackingExportBase implementation

        #region Properties

        protected bool UseUserFilter
        {
            get
            {
                // Returns the value last written by SaveData or already held in the configurator.
                return CurrentConfigurator.UseUserFilter;
            }
        }

        #endregion Properties 
    }
}
