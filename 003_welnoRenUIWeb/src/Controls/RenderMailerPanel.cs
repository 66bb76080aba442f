/*
 * The single-mailing counterpart of MultiRenderMailerPanel. It is an UpdatePanel holding a
 * RenderWebPart and a MailerWebPart, both data-bound as soon as they are created in OnInit, plus a
 * 3-second Timer. TimerEnabled is recomputed on every read: at init, in each part's PreRender and
 * after each tick. Each evaluation also records in session state, per mailing, the last time the
 * timer was needed, and this keeps the timer running for 30 seconds after the need ends. Part
 * state changes and postbacks raise the panel's StateChanged.
 */
using System;
using System.Web.UI;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
    public class RenderMailerPanel : UpdatePanel, IPostBackEventHandler
    {
        #region Fields

        private RenderWebPart renderWebPart;
        private MailerWebPart mailerWebPart;
        private Timer timer;

        private const string renderWebPartID = "_wpRender";
        private const string mailerWebPartID = "_wpMailer";
        /// <summary>
        /// Prefix of the per-mailing session key; the mailing ID is appended when the key is built.
        /// </summary>
        private const string SessionKey = "TimerKey";

        #endregion

        public event EventHandler StateChanged;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            this.UpdateMode = UpdatePanelUpdateMode.Conditional;

            // Render
            this.renderWebPart = new RenderWebPart() { ID = renderWebPartID };
            this.renderWebPart.PreRender += new EventHandler(renderWebPart_PreRender);
            this.renderWebPart.StateChanged += new EventHandler(renderWebPart_StateChanged);
            // Each part is data-bound before it is added to the container, so its items exist when
            // later lifecycle steps run.
            this.renderWebPart.DataBind();
            this.ContentTemplateContainer.Controls.Add(renderWebPart);

            // Mailer
            this.mailerWebPart = new MailerWebPart() { ID = mailerWebPartID };
            this.mailerWebPart.PreRender += new EventHandler(mailerWebPart_PreRender);
            this.mailerWebPart.StateChanged += new EventHandler(mailerWebPart_StateChanged);
            this.mailerWebPart.DataBind();
            this.ContentTemplateContainer.Controls.Add(mailerWebPart);

            // Timer
            this.timer = new Timer() { Enabled = this.TimerEnabled, Interval = 3000 };
            this.timer.Tick += new EventHandler<EventArgs>(timer_Tick);
            this.ContentTemplateContainer.Controls.Add(timer);

            AsyncPostBackTrigger oRenderPostBackTrigger = new AsyncPostBackTrigger() { ControlID = renderWebPartID, EventName = "Click" };
            this.Triggers.Add(oRenderPostBackTrigger);

            AsyncPostBackTrigger oMailerPostBackTrigger = new AsyncPostBackTrigger() { ControlID = mailerWebPartID, EventName = "Click" };
            this.Triggers.Add(oMailerPostBackTrigger);
        }

        private void renderWebPart_StateChanged(object sender, EventArgs e)
        {
            this.Refresh();
            this.OnStateChanged(EventArgs.Empty);
        }

        private void mailerWebPart_StateChanged(object sender, EventArgs e)
        {
            this.Refresh();
            this.OnStateChanged(EventArgs.Empty);
        }

        private void renderWebPart_PreRender(object sender, EventArgs e)
        {
            // Recomputed at PreRender so the timer reflects state changes handled during this
            // postback's events. Both part handlers do this.
            this.timer.Enabled = this.TimerEnabled;
        }

        private void mailerWebPart_PreRender(object sender, EventArgs e)
        {
            this.timer.Enabled = this.TimerEnabled;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            this.Refresh();
            // Re-evaluated after the refresh so the timer stops on the tick that finds no more
            // need for it, once the grace period has run out.
            this.timer.Enabled = this.TimerEnabled;
        }

        public bool TimerEnabled
        {
            get
            {
                Mailing oMailing = Common.GetCurrentMailing();

                // Let A be "the render part offers any action" and B be "CanStop is false or
                // CanResume is true". The render side enables the timer when A and B are not both
                // true. Example: only CanStart gives A true and B true, so not enabled; CanStop
                // true with CanResume false makes B false, so enabled. The mailer side enables it
                // when the mailer can stop and the root folder still holds messages.
                bool enabled = !((this.renderWebPart.CanStart || this.renderWebPart.CanPause || this.renderWebPart.CanResume || this.renderWebPart.CanStop) &&
                                 (!this.renderWebPart.CanStop || this.renderWebPart.CanResume)) ||
                               (this.mailerWebPart.CanStop && (oMailing.FolderFactory.RootFolder.MessageCount > 0));

                // Gives a key of the form TimerKey-<mailing ID>, so each mailing has its own
                // timestamp within the session.
                string sMailing = string.Format("{0}-{1}", SessionKey, oMailing.ID);
                object oTimerEnabledDT = System.Web.HttpContext.Current.Session[sMailing];
                if (enabled)
                {
                    // The timestamp is renewed on every evaluation that finds the timer needed.
                    System.Web.HttpContext.Current.Session[sMailing] = DateTime.Now;
                }
                else if (oTimerEnabledDT is DateTime)
                {
                    // Grace period: a timestamp 10 seconds old keeps the timer on, and one 31
                    // seconds old does not. The timestamp is not renewed here, so the grace ends
                    // 30 seconds after the last evaluation that needed the timer.
                    if (System.DateTime.Now.Subtract((DateTime)oTimerEnabledDT).TotalSeconds < 30)
                    {
                        enabled = true;
                    }
                }

                return enabled;
            }
        }

        protected virtual void OnStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        #region IPostBackEventHandler Members

        /// <summary>
        /// The argument is ignored; any postback to this control only raises StateChanged.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            EventArgs e = new EventArgs();
            this.OnStateChanged(e);
        }

        #endregion

        private void Refresh()
        {
            this.renderWebPart.RefreshState();
            this.mailerWebPart.RefreshState();
        }
    }
}
