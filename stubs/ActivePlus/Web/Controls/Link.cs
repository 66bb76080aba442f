// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.Link): a link that posts back and raises Click
// with its ClickParam.
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public delegate void LinkClickEventHandler(object sender, LinkClickEventArgs e);

    public class LinkClickEventArgs : EventArgs
    {
        public LinkClickEventArgs(string param)
        {
            Param = param;
        }

        public string Param { get; private set; }
    }

    // Renders <a> with the encoded Text followed by the child controls; a disabled link has no address.
    public class Link : WebControl, IPostBackEventHandler
    {
        public Link() : base(HtmlTextWriterTag.A) { }

        public event LinkClickEventHandler Click;

        public string Text
        {
            get { return (string)ViewState["Text"] ?? string.Empty; }
            set { ViewState["Text"] = value; }
        }

        // Sent with the postback and handed back in LinkClickEventArgs.Param.
        public string ClickParam
        {
            get { return (string)ViewState["ClickParam"] ?? string.Empty; }
            set { ViewState["ClickParam"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.GetPostBackEventReference(this, ClickParam);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (Enabled && Page != null)
                writer.AddAttribute(HtmlTextWriterAttribute.Href, "javascript:" + Page.ClientScript.GetPostBackEventReference(this, ClickParam));
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Text));
            base.RenderContents(writer);
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            if (Click != null) Click(this, new LinkClickEventArgs(eventArgument));
        }
    }
}
