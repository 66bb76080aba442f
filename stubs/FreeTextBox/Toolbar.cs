// Stand-in for the FreeTextBox HTML editor (FreeTextBoxControls): the toolbar, its buttons and the
// standard items the editor offers, each known by its type and drawn as a button running the client
// command of that name (hidden where the client object has no such command).
using System.Web;
using System.Web.UI;
using FreeTextBoxControls.Support;

namespace FreeTextBoxControls
{
    public class Toolbar
    {
        public ToolbarItemCollection Items { get; } = new ToolbarItemCollection();
    }

    public abstract class ToolbarItem
    {
        // The command of a standard item: the name of its type in this library.
        internal string Command
        {
            get
            {
                System.Type type = GetType();
                while (type.Namespace != typeof(ToolbarItem).Namespace) type = type.BaseType;
                return type.Name;
            }
        }

        internal virtual void Render(HtmlTextWriter writer)
        {
            writer.Write("<button type=\"button\" data-command=\"{0}\" onclick=\"this.ftb.{0}()\">{0}</button>", Command);
        }
    }

    // A button running ScriptBlock (or its item's command) when clicked; EnabledScriptBlock decides whether it is enabled.
    public class ToolbarButton : ToolbarItem
    {
        private readonly string _title;

        public ToolbarButton(string title, string name) { _title = title; }
        public string ScriptBlock { get; set; }
        public string EnabledScriptBlock { get; set; }

        internal override void Render(HtmlTextWriter writer)
        {
            writer.Write("<button type=\"button\"{0} data-enabled=\"{1}\" onclick=\"{2}\">{3}</button>",
                ScriptBlock == null ? " data-command=\"" + Command + "\"" : string.Empty,
                HttpUtility.HtmlAttributeEncode(EnabledScriptBlock ?? string.Empty),
                HttpUtility.HtmlAttributeEncode(ScriptBlock ?? "this.ftb." + Command + "()"), HttpUtility.HtmlEncode(_title));
        }
    }

    public class CreateLink : ToolbarButton { public CreateLink() : base("Create Link", "createlink") { } }

    public class ToolbarSeparator : ToolbarItem
    {
        internal override void Render(HtmlTextWriter writer)
        {
            writer.Write(" | ");
        }
    }
    public class FontFacesMenu : ToolbarItem { }
    public class FontSizesMenu : ToolbarItem { }
    public class FontForeColorsMenu : ToolbarItem { }
    public class FontBackColorsMenu : ToolbarItem { }
    public class ParagraphMenu : ToolbarItem { }
    public class Bold : ToolbarItem { }
    public class Italic : ToolbarItem { }
    public class Underline : ToolbarItem { }
    public class StrikeThrough : ToolbarItem { }
    public class SuperScript : ToolbarItem { }
    public class SubScript : ToolbarItem { }
    public class RemoveFormat : ToolbarItem { }
    public class SelectAll : ToolbarItem { }
    public class WordClean : ToolbarItem { }
    public class NumberedList : ToolbarItem { }
    public class BulletedList : ToolbarItem { }
    public class JustifyLeft : ToolbarItem { }
    public class JustifyCenter : ToolbarItem { }
    public class JustifyRight : ToolbarItem { }
    public class JustifyFull : ToolbarItem { }
    public class Indent : ToolbarItem { }
    public class Outdent : ToolbarItem { }
    public class Cut : ToolbarItem { }
    public class Copy : ToolbarItem { }
    public class Paste : ToolbarItem { }
    public class Undo : ToolbarItem { }
    public class Redo : ToolbarItem { }
    public class InsertTable : ToolbarItem { }
    public class EditTable : ToolbarItem { }
    public class InsertTableRowBefore : ToolbarItem { }
    public class InsertTableRowAfter : ToolbarItem { }
    public class DeleteTableRow : ToolbarItem { }
    public class InsertTableColumnBefore : ToolbarItem { }
    public class InsertTableColumnAfter : ToolbarItem { }
    public class DeleteTableColumn : ToolbarItem { }
    public class Unlink : ToolbarItem { }
    public class InsertImage : ToolbarItem { }
    public class InsertDate : ToolbarItem { }
    public class InsertTime : ToolbarItem { }
    public class InsertRule : ToolbarItem { }
}
