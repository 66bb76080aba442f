/*
 * Edits a reply-message action. On the first request, binding copies the action's settings into
 * the controls. On a postback the page rebinds, but the controls are left alone, so the posted
 * input is kept. Save writes the controls back: text mode stores the text and whether to include
 * the original message, while template mode requires a selected template file that exists. Both
 * modes store the run-once flag.
 */
namespace welnoRen.UI.Web
{
    using ActivePlus.Web;
    using welnoRen.Configuration;
    using welnoRen.Model;
    using welnoRen.Resources;
    using welnoRen.UI.Web.Configuration;
    using welnoRen.UI.Web.Controls;
    using System;
    using System.IO;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Page code behind the reply-message action editor; the save bar _sb comes from ActionBase.
    /// </summary>
    public class actionreply : ActionBase
    {
        protected const string UpdateFunction = "updateUI()";
        protected RadioButton _rbText;
        protected TextArea _txtText;
        protected CheckBox _chkOriginal;
        protected RadioButton _rbTemplate;
        protected WelnorenFileBrowser _fb;
        protected CheckBox _chkOnce;
        
        /// <summary>
        /// Casts the current rule action, which throws InvalidCastException if it is not a
        /// ReplyMessageAction.
        /// </summary>
        protected ReplyMessageAction Action
        {
            get
            {
                return (ReplyMessageAction) base.CurrentRuleAction;
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            this._sb.SaveButton.Click += new EventHandler(this.SaveActionButton_Click);
            // Mono wires no Page_DataBind by its name.
            DataBinding += Page_DataBind;
        }
        
        /// <summary>
        /// The text radio decides the mode; if it is not checked, template mode is assumed.
        /// </summary>
        private void SaveActionButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (this._rbText.Checked)
                {
                    this.Action.Type = ReplyMessageType.Text;
                    this.Action.Text = this._txtText.Text;
                    this.Action.IncludeOriginalText = this._chkOriginal.Checked;
                }
                else
                {
                    this.Action.Type = ReplyMessageType.Template;
                    FileInfo file = null;
                    // With no selection the file stays null and the next check throws a resource
                    // error. Only the file's name is stored, not its path.
                    if (!string.IsNullOrEmpty(this._fb.SelectedValue))
                    {
                        file = this._fb.SelectedFile;
                        this.Action.TemplateFile = file.Name;
                    }
                    if (file == null)
                    {
                        throw new ApplicationException(string.Format(Resource.GetString("ErrActReplyNoEmlFile"), new object[0]));
                    }
                    // A selected file that no longer exists on disk fails with its name in the
                    // message.
                    if (!file.Exists)
                    {
                        throw new ApplicationException(string.Format(Resource.GetString("ErrActReplyNoFileFmt"), this.Action.TemplateFile));
                    }
                }
                // This is reached only when the checks above pass, and it runs in both modes.
                this.Action.RunOnce = this._chkOnce.Checked;
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This exception will occur when redirect with Response.End is called
            }
            catch (Exception exception)
            {
                Common.RedirectError(exception);
            }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.IsPostBack)
            {
                this.DataBind();
            }
        }
        
        /// <summary>
        /// Controls are filled only on the first request; the text radio is the inverse of
        /// UseTemplate.
        /// </summary>
        protected void Page_DataBind(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this._rbText.Checked = !this.Action.UseTemplate;
                this._rbTemplate.Checked = this.Action.UseTemplate;
                this._txtText.Text = this.Action.Text;
                this._chkOnce.Checked = this.Action.RunOnce;
                this._chkOriginal.Checked = this.Action.IncludeOriginalText;
                this._fb.SelectedValue = this.Action.TemplateFile;
            }
        }
        
        /// <summary>
        /// Puts focus on the text radio, registers the inputs with the save bar, and makes both
        /// mode radios call updateUI() when clicked.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this._rbText.Focus();            
            this._sb.RegisterControl(_rbText);
            this._sb.RegisterControl(_txtText);
            this._sb.RegisterControl(_chkOriginal);
            this._sb.RegisterControl(_rbTemplate);
            this._sb.RegisterControl(_fb);
            this._sb.RegisterControl(_chkOnce);

            Javascript.AppendToAttribute(this._rbText, "onclick", "updateUI()");
            Javascript.AppendToAttribute(this._rbTemplate, "onclick", "updateUI()");    
        }
    }
}
