/*
 * An UpdatePanel in conditional mode that builds, in OnInit, a MultiRenderWebPart, a
 * MultiMailerWebPart and a 3-second Timer. Both parts share the Mailings array, which is loaded
 * from the current server on first read unless it was assigned. A timer tick or a StateChanged
 * from either part calls RefreshState on both parts, and part changes and postbacks to the panel
 * raise the panel's own StateChanged. Clicks on either part are async postback triggers, so they
 * refresh only this panel. Whether the timer runs is worked out once per panel instance and then
 * cached.
 */
using System;
using System.Web.UI;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
    public class MultiRenderMailerPanel : UpdatePanel, IPostBackEventHandler
    {
        #region Fields

        private MultiRenderWebPart renderWebPart;
        private MultiMailerWebPart mailerWebPart;
        private Timer timer;

        private const string renderWebPartID = "_wpMultiRender";
        private const string mailerWebPartID = "_wpMultiMailer";

        private Mailing[] mailings;
        private object timerEnabled;

        #endregion

        public event EventHandler StateChanged;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            
            // In Conditional mode the panel is re-rendered only by its own triggers, its children
            // or an explicit Update, not by every async postback on the page.
            this.UpdateMode = UpdatePanelUpdateMode.Conditional;
            
            // Render
            this.renderWebPart = new MultiRenderWebPart() { ID = renderWebPartID };
            this.renderWebPart.StateChanged += new EventHandler(renderWebPart_StateChanged);
            this.ContentTemplateContainer.Controls.Add(renderWebPart);

            // Mailer
            this.mailerWebPart = new MultiMailerWebPart() { ID = mailerWebPartID };
            this.mailerWebPart.StateChanged += new EventHandler(mailerWebPart_StateChanged);
            this.ContentTemplateContainer.Controls.Add(mailerWebPart);

            // Both parts receive the same array reference. Reading Mailings here loads it from the
            // server if nothing was assigned before Init. A value assigned later reaches the parts
            // only through data binding.
            renderWebPart.Mailings = mailerWebPart.Mailings = Mailings;

            // Timer
            this.timer = new Timer() { Enabled = this.TimerEnabled, Interval = 3000 };
            this.timer.Tick += new EventHandler<EventArgs>(timer_Tick);
            this.ContentTemplateContainer.Controls.Add(timer);

            // ControlID must match the ID set on the part, which is why both use the same
            // constant.
            AsyncPostBackTrigger oRenderPostBackTrigger = new AsyncPostBackTrigger() { ControlID = renderWebPartID, EventName = "Click" };
            this.Triggers.Add(oRenderPostBackTrigger);

            AsyncPostBackTrigger oMailerPostBackTrigger = new AsyncPostBackTrigger() { ControlID = mailerWebPartID, EventName = "Click" };
            this.Triggers.Add(oMailerPostBackTrigger);
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // Pushes the current Mailings to both parts again, so a value assigned after OnInit
            // takes effect.
            BindMailings();
        }
        
        private void timer_Tick(object sender, EventArgs e)
        {
            this.Refresh();
        }

        private void renderWebPart_StateChanged(object sender, EventArgs e)
        {
            // Both parts are refreshed, not only the sender, before outside listeners are told of
            // the change.
            this.Refresh();
            this.OnStateChanged(EventArgs.Empty);
        }

        private void mailerWebPart_StateChanged(object sender, EventArgs e)
        {
            this.Refresh();
            this.OnStateChanged(EventArgs.Empty);
        }

        public Mailing[] Mailings
        {
            get
            {
                // A null value, whether never set or assigned null, causes a fresh load from the
                // server on the next read.
                if (this.mailings == null)
                {
                    this.mailings = Common.GetCurrentServer().GetAllMailings();
                }
                return this.mailings;
            }
            set
            {
                this.mailings = value;
            }
        }

        public MultiRenderWebPart RenderWebPart
        {
            get
            {
                return this.renderWebPart;
            }
        }

        public MultiMailerWebPart MailerWebPart
        {
            get
            {
                return this.mailerWebPart;
            }
        }
        public Timer Timer
        {
            get
            {
                return this.timer;
            }
        }

        /// <summary>
        /// Cached in an object field so that null means "not computed yet". The value is computed
        /// on first read and never recomputed for this instance, even after refreshes.
        /// </summary>
        public bool TimerEnabled
        {
            get
            {
                if (this.timerEnabled == null)
                {
                    // True when any valid mailing needs a UI refresh, or when rendering can be
                    // stopped but not resumed. Example: CanStop true and CanResume false gives
                    // true even with no mailing needing a refresh.
                    this.timerEnabled = RequiresUIRefresh(this.renderWebPart) ||
                                (this.renderWebPart.CanStop && !this.renderWebPart.CanResume);
                }
                return (bool)this.timerEnabled;
            }
        }

        private void Refresh()
        {
            this.renderWebPart.RefreshState();
            this.mailerWebPart.RefreshState();
        }

        private void BindMailings()
        {
            this.renderWebPart.Mailings = this.mailerWebPart.Mailings = this.Mailings;
        }
        
        /// <summary>
        /// A null part gives false, and invalid mailings are skipped. The loop returns on the first
        /// valid mailing whose Render reports RequiresUIRefresh.
        /// </summary>
        private static bool RequiresUIRefresh(MultiRenderWebPart part)
        {
            if (part == null)
            {
                return false;
            }
            
            foreach (Mailing mailing in part.Mailings)
            {
                if (mailing.IsValid && mailing.Render.RequiresUIRefresh)
                {
                    return true;
                }
            }

            return false;
        }

        #region IPostBackEventHandler Members

        /// <summary>
        /// The argument is ignored; any postback aimed at this control raises StateChanged without
        /// refreshing the parts.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            EventArgs e = new EventArgs();
            this.OnStateChanged(e);
        }

        #endregion

        protected virtual void OnStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
            {
                StateChanged(this, e);
            }
        }
    }
}
