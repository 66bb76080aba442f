// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.FileUpload): a file input that raises
// FileReceived when a postback brings a file, before the postback's click events.
using System;
using System.Collections.Specialized;

namespace ActivePlus.Web.Controls
{
    public class FileUpload : System.Web.UI.WebControls.FileUpload, System.Web.UI.IPostBackDataHandler
    {
        public event EventHandler FileReceived;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.Form.Enctype = "multipart/form-data";
            Page.RegisterRequiresPostBack(this);
        }

        bool System.Web.UI.IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            return HasFile;
        }

        void System.Web.UI.IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            if (FileReceived != null) FileReceived(this, EventArgs.Empty);
        }
    }
}
