/*
 * Web part that lets the user start, resume, pause and stop the current mailing's render. DataBind
 * copies the render's Can flags into the base fields, and CreateChildControls builds the action
 * items from those flags. The Click handler calls the matching Render method, then rebinds,
 * rebuilds the items and raises OnStateChanged. The stop item, and the start item of an aborted
 * render, carry a client-side confirmation whose confirmed branch posts back a different action
 * name.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using welnoRen.Common;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using Image = welnoRen.UI.Web.Constants.Image;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// WebPart for Render controls
    /// </summary>
    public class RenderWebPart : RenderWebPartBase
    {
        #region · Private attributes ·
        private Render _render;
        #endregion

        #region · Private properties ·
        #region Render
        /// <summary>
        /// Fetched from the current mailing on first use and then reused for the life of this
        /// instance.
        /// </summary>
        private Render Render
        {
            get
            {
                if (_render == null)
                {
                    _render = Common.GetCurrentMailing().Render;
                }
                return _render;
            }
        }
        #endregion
        #endregion

        #region · Protected methods ·
        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Item clicks and the confirmation postbacks both arrive through this handler.
            this.Click += new WebPartClickEventHandler(RenderWebPart_Click);
        }
        #endregion
        #region DataBind
        public override void DataBind()
        {
            base.DataBind();

            // CreateChildControls reads these copies, so DataBind has to run before it;
            // RefreshState keeps that order.
            this._bCanStart = Render.CanStart;
            this._bCanResume = Render.CanResume;
            this._bCanStop = Render.CanStop;
            this._bCanPause = Render.CanPause;
        }
        #endregion
        #region CreateChildControls
        protected override void CreateChildControls()
        {
            WebPartItem item;

            base.CreateChildControls();

            // Items are cleared because CreateChildControls runs again from RefreshState after
            // each action.
            Items.Clear();

            Name = Resource.GetString("Render");

            // Start is shown when the render can start, and shown disabled when it can neither
            // start nor resume. When it cannot start but can resume, a Resume item is shown
            // instead.
            if (CanStart || (!CanStart && !CanResume))
            {
                WebPartItem start = new WebPartItem(Start, Resource.GetString(Start)
                                   , Resource.GetString("StartRenderTitle")
                                   , Image.RenderStartIcon, Image.RenderStartDisabledIcon
                                   , CanStart);
                // For an aborted render, confirming posts back ResumeAborted, which calls
                // Render.Start(true); declining runs the item's default client event.
                if (Render.Status == RenderStatus.Aborted)
                {
                    /// it should be resumable
                    start.ClientEvent = string.Format(AbortedResumableRenderFmt, Page.ClientScript.GetPostBackEventReference(this, ResumeAborted), GetDefaultClientEvent(start));
                }
                Items.Add(start);
            }
            else if (CanResume)
            {
                // The resume item keeps the Start name, so its click reaches the Start case, which
                // resumes while CanResume holds.
                Items.Add(new WebPartItem(Start, Resource.GetString("ResumeRender")
                                                , Resource.GetString("ResumeRenderTitle")
                                                , Image.RenderStartIcon, Image.RenderStartDisabledIcon));
            }

            Items.Add(new WebPartItem(Pause, Resource.GetString(Pause)
                                               , Resource.GetString("PauseRenderTitle")
                                               , Image.RenderPauseIcon, Image.RenderPauseDisabledIcon
                                               , CanPause));

            item = new WebPartItem(Stop, Resource.GetString(Stop)
                                              , Resource.GetString("StopRenderTitle")
                                              , Image.RenderStopIcon, Image.RenderStopDisabledIcon
                                              , CanStop);
            // Confirming posts back StopAndDelete, which calls Render.Stop(true); otherwise the
            // item's default client event runs.
            item.ClientEvent = string.Format(StopRenderFmt, Page.ClientScript.GetPostBackEventReference(
                                                                this,
                                                                StopAndDelete), GetDefaultClientEvent(item));
            Items.Add(item);
        }
        #endregion
        #region RenderWebPart_Click
        protected void RenderWebPart_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                // ClickedItem is either an item name or the postback argument set above.
                switch (e.ClickedItem)
                {
                    case Start:
                        if (Render.CanResume)
                        {
                            Render.Resume();
                        }
                        else
                        {
                            Render.Start();
                        }
                        break;
                    case Pause:
                        Render.Pause();
                        break;
                    case Stop:
                        Render.Stop();
                        break;
                    case StopAndDelete:
                        Render.Stop(true);
                        break;
                    case ResumeAborted:
                        Render.Start(true);
                        break;
                    // "_all" performs no action but still refreshes the state. Unknown names
                    // return without refreshing.
                    case "_all":
                        break;
                    default:
                        return;
                }
                // Refresh internal state
                this.RefreshState();
                this.OnStateChanged(EventArgs.Empty);
            }
            catch (System.Threading.ThreadAbortException)
            { throw; }
            catch (Exception exc)
            {
                // A ThreadAbortException comes from a response redirect or end, so it is passed on
                // above; any other error goes to the error page.
                Common.RedirectError(exc);
            }
        }
        #endregion
        #endregion

        #region · Public methods ·
        #region RefreshState
        /// <summary>
        /// Rebinds first so that CreateChildControls builds the items from the updated flags.
        /// </summary>
        public void RefreshState()
        {
            this.DataBind();
            this.CreateChildControls();
        }
        #endregion
        #endregion
    }
}
