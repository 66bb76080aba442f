using System;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Threading;
using System.Xml;

using welnoRen.Resources;

namespace welnoRen.Model
{
    /// <summary>
    /// Represents mailing render properties and functions.
    /// </summary>
    public sealed class Render
    {
        /// <summary>Reference to the <c>Mailing</c> object that owns this render.</summary>
        private readonly Mailing _mailing;

        /// <summary>Locale id (LCID) used by the rendering process.</summary>
        private int _localeId;

        /// <summary>Code page used by the rendering process.</summary>
        private int _codePage;

        /// <summary>Whether the project should be rendered for each receiver separately, instead of rendering all receiver in the list.</summary>
        private bool _splitReceivers;

        /// <summary>Whether the project should be rendered without checking for duplicate recipients.</summary>
        private bool _renderDuplicates;

        /// <summary>Whether the messages should be rendered only to recipients that do not already have a handler with the same identifier.</summary>
        private bool _noExisting;

        /// <summary>Max age for existing messages to check against, in days. If not specified, no limit will be set.</summary>
        private int _noExistingMaxAge;

        /// <summary>Error ratio over number of sent messages.</summary>
        private int _maxErrorRatio;

        /// <summary>Name of the XML element specifying the locale id.</summary>
        private const string LcidElement = "LCID";

        /// <summary>Name of the XML element specifying the code page.</summary>
        private const string CodePageElement = "CodePage";

        /// <summary>Name of the XML element specifying whether to split receivers.</summary>
        private const string SplitReceiversElement = "SplitReceivers";

        /// <summary>Name of the XML element specifying whether to render recipients more than once.</summary>
        private const string NoDuplicatesElement = "NoDuplicates";

        /// <summary>Name of the XML element specifying whether to render messages only to recipients that do not already have a handler with the same identifier.</summary>
        private const string NoExistingElement = "NoExisting";

        /// <summary>Name of the XML element specifying the max age for existing messages to check against, in days. If not specified, no limit will be set.</summary>
        private const string NoExistingMaxAgeElement = "NoExistingMaxAge";

        /// <summary>Name of the XML element specifying the error ratio over number of sent messages.</summary>
        private const string MaxErrorRatioElement = "MaxErrorRatio";

        /// <summary>
        /// Initializes a new instance of the <c>Render</c> class for the specified mailing.
        /// </summary>
        /// <param name="mailing">Owner mailing.</param>
        internal Render(Mailing mailing)
        {
            _mailing = mailing;
            _splitReceivers = false;
            _renderDuplicates = true;
            _noExisting = false;
            _noExistingMaxAge = 0;
            _maxErrorRatio = 0;
        }

        /// <summary>
        /// Gets the <see cref="Security"/> object of the authenticated account.
        /// </summary>
        /// <value>The account security information.</value>
        private Security Account
        {
            get { return _mailing.Account.Security; }
        }

        /// <summary>
        /// Returns the status of the mailing render process.
        /// </summary>
        /// <returns>Returns the status of the mailing render process.</returns>
        public RenderStatus Status
        {
            get
            {
                // An account without render rights always sees NotAvailable, whatever the
                // mailing's own render state is.
                if (_mailing.Account.Security.Render == false)
                    return RenderStatus.NotAvailable;

                return _mailing.Infos.RenderStatus;
            }
        }

        /// <summary>
        /// Determines whether it is possible to stop the current rendering process at this time, according to its current state.
        /// </summary>
        /// <returns>True if it is possible to stop the rendering, false otherwise.</returns>
        public bool CanStop
        {
            get { return _mailing.Infos.RenderCanStop && Account.Render; }
        }

        /// <summary>
        /// Determines whether it is possible to start the current rendering process at this time, according to its current state.
        /// </summary>
        /// <returns>True if it is possible to start the rendering, false otherwise.</returns>
        public bool CanStart
        {
            get { return _mailing.Infos.RenderCanStart && Account.Render; }
        }

        /// <summary>
        /// Determines whether it is possible to resume the current rendering process at this time, according to its current state.
        /// </summary>
        /// <returns>Returns True if it is possible to resume the rendering process, False otherwise.</returns>
        public bool CanResume
        {
            // Resuming depends on the Paused status, unlike the other Can checks, which come from
            // the mailing's render info flags.
            get { return (Status == RenderStatus.Paused) && Account.Render; }
        }

        /// <summary>
        /// Determines whether it is possible to pause current rendering process at this time, according to its current state.
        /// </summary>
        /// <returns>True if it is possible to pause rendering, false otherwise.</returns>
        public bool CanPause
        {
            get { return _mailing.Infos.RenderCanPause && Account.Render; }
        }

        /// <summary>
        /// Gets or sets the locale id (LCID) used by the rendering process.
        /// </summary>
        /// <value>The locale id.</value>
        public int LocaleId
        {
            get { return _localeId; }
            set { _localeId = value; }
        }

        /// <summary>
        /// Gets or sets the Internet code page used by the rendering process.
        /// </summary>
        /// <value>The code page.</value>
        public int CodePage
        {
            get { return _codePage; }
            set { _codePage = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to split recipients, i.e. generate one separate handler per recipient listed in the project.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if recipients should be split, <c>false</c> otherwise.
        /// </value>
        public bool SplitReceivers
        {
            get { return _splitReceivers; }
            set { _splitReceivers = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether duplicate recipients in the project should be rendered multiple times.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if duplicate recipients should be rendered multiple time, <c>false</c> otherwise.
        /// </value>
        public bool RenderDuplicates
        {
            get { return _renderDuplicates; }
            set { _renderDuplicates = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the messages should be rendered only to recipients that do not already have a handler with the same identifier.
        /// </summary>
        /// <value><c>true</c> if the render should be applied only to recipients without messages; otherwise, <c>false</c>.</value>
        public bool NoExisting
        {
            get { return _noExisting; }
            set { _noExisting = value; }
        }

        /// <summary>
        /// Gets or sets the max age, in days, for existing messages to check against. If zero, messages of any age will be checked.
        /// </summary>
        /// <value>Max age in days of messages to check against.</value>
        public int NoExistingMaxAge
        {
            get { return _noExistingMaxAge; }
            set { _noExistingMaxAge = value; }
        }

        /// <summary>
        /// Gets or sets the acceptable render error ratio over the number of sent messages.
        /// </summary>
        /// <value>The maximum number of errors allowed per number of sent messages.</value>
        public int MaxErrorRatio
        {
            get { return _maxErrorRatio; }
            set { _maxErrorRatio = value; }
        }

        /// <summary>
        /// Gets the character set corresponding to the code page.
        /// </summary>
        /// <value>The character set.</value>
        public Charset Charset
        {
            get { return _mailing.OwnerServer.CharsetManager.GetCharsetFromCodePage(this.CodePage); }
        }

        /// <summary>
        /// Gets a value indicating whether the UI should display a periodic refresh procedure until the render process ends.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the UI should auto-refresh the information; otherwise, <c>false</c>.
        /// </value>
        public bool RequiresUIRefresh
        {
            get
            {
                return
                    Status == RenderStatus.Starting ||
                    Status == RenderStatus.Stopping ||
                    Status == RenderStatus.Working;
            }
        }

        /// <summary>
        /// Starts the rendering of the mailing.
        /// </summary>
        public void Start()
        {
            this.Start(false);
        }

        /// <summary>
        /// Starts the rendering of the mailing.
        /// </summary>
        /// <param name="resumeRender">Resume previous mailing render?</param>
        public void Start(bool resumeRender)
        {
            // Start, Pause, Resume and Stop do nothing when the matching Can check is false, so a
            // call that is not allowed right now is silently ignored.
            if (this.CanStart)
            {
                // Resuming after an abort goes through ResumeRender, while resuming after Pause
                // goes through ContinueRender in Resume.
                if (!resumeRender)
                    _mailing.MilMailerMailing.StartRender();
                else
                    _mailing.MilMailerMailing.ResumeRender();
            }
        }

        /// <summary>
        /// Pauses the render process of the mailing currently being processed or sent.
        /// </summary>
        public void Pause()
        {
            if (this.CanPause)
                _mailing.MilMailerMailing.PauseRender();
        }

        /// <summary>
        /// Resumes the render process of the mailing which has been interrupted by calling <c>Pause</c>.
        /// </summary>
        public void Resume()
        {
            if (this.CanResume)
                _mailing.MilMailerMailing.ContinueRender();
        }

        /// <summary>
        /// Stops the rendering of the mailing, without deleting any already rendered messages.
        /// </summary>
        public void Stop()
        {
            Stop(false);
        }

        /// <summary>
        /// Stops the rendering of the mailing.
        /// </summary>
        /// <param name="deleteMessages">if set to <c>true</c> any already rendered messages will also be deleted.</param>
        public void Stop(bool deleteMessages)
        {
            if (this.CanStop)
                _mailing.MilMailerMailing.StopRender(deleteMessages ? 1 : 0);
        }

        /// <summary>
        /// Loads the render settings from the specified node.
        /// </summary>
        /// <param name="node">XML element containing render settings.</param>
        internal bool Load(System.Xml.XmlNode node)
        {
            const string RenderElement = "Render";

            // When no node is given, a detached Render element is created, so every setting falls
            // back to its default: the current thread's LCID, the system default code page, and
            // zero or off for the rest.
            XmlElement element = (node as XmlElement) ?? _mailing.ProjectDocument.Document.CreateElement(RenderElement);
            XmlHelper xh = new XmlHelper(element);

            this.LocaleId = xh.GetValue(LcidElement, Thread.CurrentThread.CurrentCulture.LCID);
            int defaultCodePage = Encoding.Default.CodePage;
            this.CodePage = xh.GetValue(CodePageElement, defaultCodePage);
            this.SplitReceivers = xh.GetValue(SplitReceiversElement, '0') == '1' ? true : false;
            // The stored flag means "no duplicates", so it is inverted here: a missing element or
            // '0' means duplicates are rendered. Save writes it inverted the same way.
            this.RenderDuplicates = xh.GetValue(NoDuplicatesElement, '0') == '0' ? true : false;
            // Any character other than '0' turns this on, while SplitReceivers turns on only for
            // '1'.
            this.NoExisting = xh.GetValue(NoExistingElement, '0') != '0' ? true : false;
            this.NoExistingMaxAge = xh.GetValue(NoExistingMaxAgeElement, 0);
            this.MaxErrorRatio = xh.GetValue(MaxErrorRatioElement, 0);

            return true;
        }

        /// <summary>
        /// Saves the render settings into a rebuilt <c>Render</c> element of <paramref name="parent"/>.
        /// </summary>
        /// <param name="parent">Parent element in the shared XML document.</param>
        internal void Save(System.Xml.XmlElement parent)
        {
            XmlHelper h = new XmlHelper(parent);

            const string RenderElement = "Render";

            // The Render element is built again from scratch, so settings saved earlier under it
            // do not survive.
            XmlElement render = (XmlElement)h.Rebuild(RenderElement);
            XmlHelper xh = new XmlHelper(render);

            xh.SetValue(LcidElement, LocaleId, true);
            xh.SetValue(CodePageElement, CodePage, true);
            xh.SetValue(SplitReceiversElement, SplitReceivers ? '1' : '0', true);
            xh.SetValue(NoDuplicatesElement, RenderDuplicates ? '0' : '1', true);
            xh.SetValue(NoExistingElement, NoExisting ? '1' : '0', true);
            xh.SetValue(NoExistingMaxAgeElement, NoExistingMaxAge, true);
            xh.SetValue(MaxErrorRatioElement, MaxErrorRatio, true);

            // The rebuilt element is appended to the parent once all its values have been set.
            parent.AppendChild(render);
        }

        /// <summary>
        /// Gets the render status string from the specified enum value.
        /// </summary>
        /// <param name="status">Rendering status.</param>
        /// <returns>String corresponding to the specified <c>RenderStatus</c> status.</returns>
        public static string GetRenderStatusString(RenderStatus status)
        {
            string strStatus;

            switch (status)
            {
                case RenderStatus.NotAvailable:
                    strStatus = Resource.GetString("NotAvailable");
                    break;
                case RenderStatus.Working:
                    strStatus = Resource.GetString("RenderWorking");
                    break;
                case RenderStatus.Paused:
                    strStatus = Resource.GetString("RenderPaused");
                    break;
                case RenderStatus.Aborted:
                    strStatus = Resource.GetString("RenderAborted");
                    break;
                case RenderStatus.AbortedResumable:
                    strStatus = Resource.GetString("RenderAbortedResumable");
                    break;
                case RenderStatus.Completed:
                    strStatus = Resource.GetString("RenderCompleted");
                    break;
                case RenderStatus.Stopping:
                    strStatus = Resource.GetString("RenderStopping");
                    break;
                case RenderStatus.Starting:
                    strStatus = Resource.GetString("RenderStarting");
                    break;
                default:
                    // A status with no matching text is shown as "-".
                    strStatus = "-";
                    break;
            }

            return strStatus;

        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return GetRenderStatusString(this.Status);
        }
    }
}
