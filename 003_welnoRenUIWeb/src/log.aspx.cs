/*
 * Shows the mailing's log. The save bar's Save button downloads the log as log.txt, and its Cancel
 * button clears it after a confirm. The Log property loads the log once per request, refreshing it
 * first when the mailing flags it as dirty, and LogString trims a long log to about its last
 * MaxLen characters for display.
 */
using System;
using ActivePlus.Text;
using ActivePlus.Web;
using welnoRen.UI.Web.Controls;
using Resource = welnoRen.Resources.Resource;
using Log = welnoRen.Model.Log;

namespace welnoRen.UI.Web
{
    public class log : ProjectPageBase
    {
        #region Fields (4)

        protected Note _note;
        protected LogBar sb;
        /// <summary>
        /// Display limit in characters for LogString; it also appears, formatted by ByteUnit, in
        /// the truncation warning.
        /// </summary>
        protected const int MaxLen = 61440;
        protected Log mailingLog;

        #endregion Fields

        #region Methods (5)


        // Protected Methods (3) 

        protected void _btnDownload_Click(object sender, EventArgs e)
        {
            try 
            {                
                WebUtility.Download(Log.GetBytes(), "log.txt");
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Rethrown instead of being passed to RedirectError, so a thread abort is not
                // routed to the error page.
                throw;
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }

        protected void _btnClear_Click(object sender, EventArgs e)
        {
            try 
            {
                Mailing.Log.Clear();
                Common.ReloadPage();
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            sb.SaveButton.Click += new EventHandler(_btnDownload_Click);
            sb.CancelButton.Click += new EventHandler(_btnClear_Click);
        }


        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Replaces the Cancel link target, so it posts back only when the user accepts the
            // clear-log confirm.
            sb.CancelButton.Attributes["href"] = "javascript:" +  
                string.Format("if ({0}) {1}",
                    Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmClearLog"), false),
                    Page.ClientScript.GetPostBackEventReference(sb.CancelButton, string.Empty));

            if (!IsEmpty)
                sb.SaveButton.Focus();
        }

        protected Log Log
        {
            get
            {
                // Cached in mailingLog for the rest of the request.
                if (mailingLog == null)
                {
                    if(Mailing.LogDirty)
                        Mailing.RefreshLog();
                    mailingLog = Mailing.Log;
                }
 return mailingLog; 
            }
        }

        protected string LogString
        {
            get
            {
                string str = Log.LogString;
                int size = str.Length;

               System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (size > MaxLen)
                {
                    // The cut point is moved to the next line break. E.g. a 70000-character log is
                    // cut at 8560; a break found at 8600 makes the text start at 8602, dropping
                    // the partial first line, and with no break after 8560 exactly the last 61440
                    // characters are kept.
                    int indexIndex = str.IndexOf("\r\n", size - MaxLen);
                    sb.Append(Resource.Format("LogWarningSizeFmt", ByteUnit.ToString(Log.Length), ByteUnit.ToString(MaxLen)));
                    sb.Append("\r\n\r\n");
                    
                    if (indexIndex != -1)
                        sb.Append(str.Substring(indexIndex+2));
                    else
                        sb.Append(str.Substring(size - MaxLen));
                }
                else
                    sb.Append(str);

                return sb.ToString();
            }
        }

        protected bool IsEmpty
        {
            get
            {
                return Log.Length == 0L;
            }
        }

        #endregion Methods
    }
}
