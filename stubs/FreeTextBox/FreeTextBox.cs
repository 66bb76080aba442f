// Stand-in for the FreeTextBox HTML editor (FreeTextBoxControls.FreeTextBox): a textarea that posts
// its Text back (the editor in its HTML mode), with its toolbars drawn as buttons above it. The client
// object FTB_FreeTextBox works on the textarea (getSelection, insertHtml, insertElement and the
// standard commands it has); each button gets it as this.ftb, runs its ScriptBlock (or the command
// of its item) when clicked, and its EnabledScriptBlock whenever the selection changes.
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
        private const string ClientScript = @"
function FTB_FreeTextBox(id) {
	var editor = this;
	this.id = id;
	this.textArea = document.getElementById(id);
	this.buttons = document.getElementById(id + '_toolbars').getElementsByTagName('button');
	for (var i = 0; i < this.buttons.length; i++) {
		var command = this.buttons[i].getAttribute('data-command');
		this.buttons[i].ftb = this;
		if (command && typeof this[command] != 'function') this.buttons[i].style.display = 'none';
	}
	var update = function () { editor.updateButtons(); };
	var events = ['keyup', 'mouseup', 'select', 'focus'];
	for (var j = 0; j < events.length; j++) this.textArea.addEventListener(events[j], update);
	this.updateButtons();
}
FTB_FreeTextBox.prototype.updateButtons = function () {
	for (var i = 0; i < this.buttons.length; i++) {
		var script = this.buttons[i].getAttribute('data-enabled');
		this.buttons[i].disabled = this.textArea.readOnly;
		if (script) try { new Function(script).call(this.buttons[i]); } catch (e) { this.buttons[i].disabled = true; }
	}
};
FTB_FreeTextBox.prototype.getSelection = function () {
	return this.textArea.value.substring(this.textArea.selectionStart, this.textArea.selectionEnd);
};
FTB_FreeTextBox.prototype.insertHtml = function (html) {
	var t = this.textArea, start = t.selectionStart;
	t.value = t.value.substring(0, start) + html + t.value.substring(t.selectionEnd);
	t.selectionStart = start;
	t.selectionEnd = start + html.length;
	t.focus();
	t.dispatchEvent(new Event('input'));
	this.updateButtons();
};
FTB_FreeTextBox.prototype.surroundSelection = function (before, after) { this.insertHtml(before + this.getSelection() + after); };
FTB_FreeTextBox.prototype.insertElement = function (element) { this.insertHtml(element.outerHTML); };
FTB_FreeTextBox.prototype.Bold = function () { this.surroundSelection('<b>', '</b>'); };
FTB_FreeTextBox.prototype.Italic = function () { this.surroundSelection('<i>', '</i>'); };
FTB_FreeTextBox.prototype.Underline = function () { this.surroundSelection('<u>', '</u>'); };
FTB_FreeTextBox.prototype.StrikeThrough = function () { this.surroundSelection('<s>', '</s>'); };
FTB_FreeTextBox.prototype.SuperScript = function () { this.surroundSelection('<sup>', '</sup>'); };
FTB_FreeTextBox.prototype.SubScript = function () { this.surroundSelection('<sub>', '</sub>'); };
FTB_FreeTextBox.prototype.InsertRule = function () { this.insertHtml('<hr>'); };
FTB_FreeTextBox.prototype.InsertDate = function () { this.insertHtml(new Date().toLocaleDateString()); };
FTB_FreeTextBox.prototype.InsertTime = function () { this.insertHtml(new Date().toLocaleTimeString()); };
FTB_FreeTextBox.prototype.SelectAll = function () { this.textArea.select(); this.updateButtons(); };
";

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
            Page.ClientScript.RegisterClientScriptBlock(typeof(FreeTextBox), "FTB_FreeTextBox", ClientScript, true);
            Page.ClientScript.RegisterStartupScript(typeof(FreeTextBox), ClientID,
                "window.addEventListener('load', function () { new FTB_FreeTextBox('" + ClientID + "'); });", true);
        }

        // The toolbars go before the textarea.
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            writer.Write("<div id=\"" + ClientID + "_toolbars\">");
            if (!ReadOnly)
                foreach (Toolbar toolbar in Toolbars)
                {
                    writer.Write("<div class=\"toolbar\">");
                    foreach (ToolbarItem item in toolbar.Items)
                        item.Render(writer);
                    writer.Write("</div>");
                }
            writer.Write("</div>");
            base.RenderBeginTag(writer);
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
