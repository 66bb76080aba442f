/*
 * Code-behind for a message preview control. Page_Init loads the cached preview message and the
 * selected project item, and the buttons and properties use these two for the rest of the request.
 * The buttons refresh the preview, redirect to pages built by the project item, or run a spam
 * analysis and show the verdict in place. Each redirecting handler rethrows ThreadAbortException
 * so Response.Redirect can end the response. Other errors go to Common.RedirectError.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;
using ActivePlus;
using welnoRen.Model;
using welnoRen.Model.SmsGateway;
using welnoRen.Resources;
using welnoRen.UI.Web.Code;

namespace welnoRen.UI.Web {
    public partial class PreviewCtrl : System.Web.UI.UserControl {
        private MessagePreview _oMessage;
        private ArrayList _oAttachments;
        private ProjectPreview _oProjectPreview;

        /// <summary>
        /// Runs before any click handler or binding expression, so both fields are set before they
        /// are read; the cast throws if the selected item is not a ProjectPreview.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e) {
            _oMessage = ProjectPreview.GetCache().Message;
            _oProjectPreview = (ProjectPreview) ProjectItemManager.Current.Selected;
        }

        protected void _btnRefresh_Click(object sender, EventArgs e) {
            try {
                // After the refresh, the same URL is requested again, so the page is rebuilt by a
                // fresh request.
                ProjectPreview.Refresh();
                Response.Redirect(Request.RawUrl);
            } catch (ThreadAbortException) {
                throw;
            } catch (Exception exc) {
                Common.RedirectError(exc);
            }
        }

        protected void _btnOpen_Click(object sender, EventArgs e) {
            try {
                // The arguments after the page name are name/value pairs: cdispo set to
                // attachment, a localized file name, and the current p query value carried over.
                var sUrl = _oProjectPreview.BuildUrl("previewdata.aspx",
                                                      "cdispo", "attachment", "filename", Resource.GetString("PreviewMessageFileName"),
                                                      "p", Request.QueryString["p"]);
                Response.Redirect(sUrl);
            } catch (ThreadAbortException) {
                throw;
            } catch (Exception exc) {
                Common.RedirectError(exc);
            }
        }

        protected void _btnTest_Click(object sender, EventArgs e) {
            try {
                Response.Redirect(_oProjectPreview.BuildUrl("previewtest.aspx"));
            } catch (ThreadAbortException) {
                throw;
            } catch (Exception exc) {
                Common.RedirectError(exc);
            }
        }

        protected void _btnCheckSpam_Click(object sender, EventArgs e) {
            try {

                string sMessage;
                // IsSpam gives the error style. Otherwise a score of at least a quarter of the
                // threshold gives a warning: 1.5 / 5 = 0.3 gives spamWarning, while 1.0 / 5 = 0.2
                // gives spamOk. A zero Threshold makes the decimal division throw, and the last
                // catch shows that message.
                Model.SpamChecker.ReportResult oResult = _oMessage.SpamAnalyze;
                if (oResult.IsSpam) {
                    _lblSpamAnalyzeDiv.Attributes["class"] = "spamError";
                    sMessage = Resource.GetString("SpamCertainMessage");
                } else if (oResult.Score / oResult.Threshold >= .25M) {
                    _lblSpamAnalyzeDiv.Attributes["class"] = "spamWarning";
                    sMessage = Resource.GetString("SpamMaybeMessage");
                } else {
                    _lblSpamAnalyzeDiv.Attributes["class"] = "spamOk";
                    sMessage = Resource.GetString("SpamOkMessage");
                }
                _lblSpamAnalyze.Text = sMessage;
                // Only a positive score gets the detail report: the collapse extender and toggle
                // image are enabled, and a _spamResult control is bound to this result and added
                // to Panel2.
                if (oResult.Score > 0M) {
                    cpe.Enabled = _imgExpandCollapse.Visible = true;
                    Panel1.Style.Add(HtmlTextWriterStyle.Cursor, "pointer");
                    var rpt = LoadControl("~/_spamResult.ascx") as _spamresult;
                    if (rpt != null) {
                        rpt.Result = oResult;
                        rpt.DataBind();
                        Panel2.Controls.Add(rpt);
                    }
                }

            } catch (System.Web.Services.Protocols.SoapException soapEx) {
                _lblSpamAnalyzeDiv.Attributes["class"] = "spamError";
                _lblSpamAnalyze.Text = soapEx.Detail.InnerText;
            } catch (Exception exc) {
                _lblSpamAnalyzeDiv.Attributes["class"] = "spamError";
                _lblSpamAnalyze.Text = exc.Message;
            }

        }

        protected void Page_PreRender(object sender, EventArgs e) {
            // Checking the key first stops the interval script from being registered twice. The
            // script calls adjustLayout every 500 ms.
            if (!Page.ClientScript.IsStartupScriptRegistered("adjustlayout")) {
                Page.ClientScript.RegisterStartupScript(typeof(welnoRen.UI.Web.Code.Constants.Keys),
                                                        "adjustlayout", ActivePlus.Web.Javascript.EmbedInPage("window.setInterval(\"adjustLayout()\", 500);"));
            }
        }

        protected string GetHeader(string header) {
            return ProjectPreview.GetCache().Message.GetHeader(header);
        }

        protected int PriorityValue {
            get {
                int iPriority;
                // A missing, non-numeric or out-of-range X-Priority falls back to 3, so "7" and an
                // absent header both give 3.
                if (!int.TryParse(GetHeader("X-Priority"), out iPriority) || iPriority < 1 || iPriority > 5) {
                    iPriority = 3;
                }
                return iPriority;
            }
        }

        protected string Priority {
            get {
                string sResource;
                switch (PriorityValue) {
                    case 1:
                        sResource = "PriorityHighest";
                        break;
                    case 2:
                        sResource = "PriorityHigh";
                        break;
                    case 4:
                        sResource = "PriorityLow";
                        break;
                    case 5:
                        sResource = "PriorityLowest";
                        break;
                    default:
                        sResource = "PriorityNormal";
                        break;
                }
                return Resource.GetString(sResource);
            }
        }

        protected ArrayList Attachments {
            get {
                // Built once per control instance. The order follows the project item's children,
                // and only parts the preview marks as attachments are kept.
                if (_oAttachments == null) {
                    _oAttachments = new ArrayList();
                    foreach (ProjectPart oPart in _oProjectPreview.Children) {
                        MessagePreviewPart oPreviewPart = _oMessage.FindPart(oPart.Name);
                        if (oPreviewPart.Attachment) _oAttachments.Add(oPreviewPart);
                    }
                }
                return _oAttachments;
            }
        }

        protected string FrameUrl {
            get {
                // If X-Sms-Original-Message is present, the SMS preview page is used with that
                // header passed as Msg. Otherwise the HTML preview page is used.
                string sMsg = _oMessage.GetHeader("X-Sms-Original-Message");
                return sMsg != null ? _oProjectPreview.BuildUrl("previewsms.aspx", "Msg", sMsg): _oProjectPreview.BuildUrl("previewhtml.aspx");
            }
        }

    }
}
