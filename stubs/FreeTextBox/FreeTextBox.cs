// Stand-in for the FreeTextBox HTML editor (FreeTextBoxControls.FreeTextBox): a textarea that posts
// its Text back; the toolbars it is given are kept but not drawn.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FreeTextBoxControls
{
    public enum ResourceLocation { InternalResource, ExternalFile }
    public enum EditorMode { HtmlMode }
    public enum RenderMode { Default }

    public class FreeTextBox : WebControl, IPostBackDataHandler
    {
        public List<Toolbar> Toolbars { get; } = new List<Toolbar>();

        public string Text
        {
            get { return (string) ViewState["Text"] ?? ""; }
            set { ViewState["Text"] = value; }
        }

        public bool ReadOnly { get; set; }
        // The name of a script function called when the text is edited.
        public string ClientSideTextChanged { get; set; }
        public new bool Focus { get; set; }

        // Editor, script and image settings of the rich editor, kept but not used by the textarea.
        public bool AutoGenerateToolbarsFromString { get; set; }
        public bool AutoParseStyles { get; set; }
        public bool ConvertHtmlSymbolsToHtmlCodes { get; set; }
        public bool EnableHtmlMode { get; set; }
        public bool FormatHtmlTagsToXhtml { get; set; }
        public bool RemoveServerNameFromUrls { get; set; }
        public bool ShowTagPath { get; set; }
        public string Language { get; set; }
        public string SupportFolder { get; set; }
        public EditorMode StartMode { get; set; }
        public RenderMode RenderMode { get; set; }
        public ResourceLocation JavaScriptLocation { get; set; }
        public ResourceLocation ButtonImagesLocation { get; set; }
        public ResourceLocation ToolbarImagesLocation { get; set; }

        protected override HtmlTextWriterTag TagKey { get { return HtmlTextWriterTag.Textarea; } }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Focus) Page.SetFocus(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Rows, "20");
            if (ReadOnly) writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            if (!string.IsNullOrEmpty(ClientSideTextChanged)) writer.AddAttribute("oninput", ClientSideTextChanged + "()");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // Browsers drop one newline right after <textarea>, so a leading newline of the text survives.
            writer.Write("\n" + HttpUtility.HtmlEncode(Text));
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string text = postCollection[postDataKey];
            if (text == null || ReadOnly) return false;
            Text = text;
            return false;
        }

        public void RaisePostDataChangedEvent() { }
    }
}
