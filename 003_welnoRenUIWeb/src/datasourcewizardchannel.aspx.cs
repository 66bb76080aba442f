/*
 * Wizard step where the user selects and orders channels for a data source. On each postback
 * OnLoad copies the posted selections into CurrentContainer.Channels and rebinds the control, so
 * the button and link handlers that run afterwards see the current choices. Next and Previous both
 * require at least one selected channel, then set the pages to move between; Previous returns to
 * the shared-list page or the data page depending on the data source type. The move-up and
 * move-down links reorder the stored list and reload this step.
 */
using System;
using welnoRen.Model;
using welnoRen.Resources;
using ActivePlus.Web.Controls;
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public class datasourcewizardchannel : DataSourceWizardBase
    {
        protected _channels _oChannels;
        protected PreviousButton _btPrevious;
        protected NextButton _btNext;
        protected CancelButton _btCancel;
        #region eventhandlers

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad (e);
                // Only postbacks carry selections; on first load the container's channel list is
                // left as it is.
                if (IsPostBack)
                {
                    CurrentContainer.Channels = _oChannels.GetPostChannels();
                    _oChannels.DataBind();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                RedirectError(ex);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            _btNext.Focus();
        }

        protected void _btNext_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.SetSessionVariables();
                // Records this step as the previous page so the field step can come back here.
                CurrentContainer.PreviousPage = GetDataSourceWizardChannelUrl();
                CurrentContainer.NextPage = GetDataSourceWizardFieldUrl();
                MoveNext();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                RedirectError(ex);
            }
        }

        protected void _btPrevious_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.SetSessionVariables();
                if (CurrentContainer.Type == DataSourceType.SharedList)
                {
                    CurrentContainer.PreviousPage = GetDataSourceWizardSharedListUrl();
                }
                else
                {
                    CurrentContainer.PreviousPage = GetDataSourceWizardDataUrl();
                }
                MovePrevious();
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                RedirectError(ex);
            }
        }

        protected void ChannelMoveUp_Click(object sender, LinkClickEventArgs e)
        {
            // The link parameter is parsed as the channel's position in the list; MoveCurrent
            // reloads this step so the new order is shown.
            CurrentContainer.Channels.MoveUp(int.Parse(e.Param));
            MoveCurrent();
        }
        protected void ChannelMoveDown_Click(object sender, LinkClickEventArgs e)
        {
            CurrentContainer.Channels.MoveDown(int.Parse(e.Param));
            MoveCurrent();
        }

        #endregion
        /// <summary>
        /// Stores nothing and only validates: the scan stops at the first selected channel, and if
        /// none is found, including on an empty list, it throws the localized no-channel message.
        /// </summary>
        public void SetSessionVariables()
        {
            bool _sel = false;
            foreach (Channel _c in CurrentContainer.Channels)
            {
                if (_c.Selected)
                {
                    _sel = true;
                    break;
                }
            }
            if (!_sel) throw new ApplicationException(Resource.GetString("ErrChannelNotSelected"));
        }
    }
}
