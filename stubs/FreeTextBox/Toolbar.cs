// Stand-in for the FreeTextBox HTML editor (FreeTextBoxControls): the toolbar, its buttons and the
// standard items the editor offers, each known by its type.
using FreeTextBoxControls.Support;

namespace FreeTextBoxControls
{
    public class Toolbar
    {
        public ToolbarItemCollection Items { get; } = new ToolbarItemCollection();
    }

    public abstract class ToolbarItem { }

    // A button running ScriptBlock when clicked; EnabledScriptBlock decides whether it is enabled.
    public class ToolbarButton : ToolbarItem
    {
        public ToolbarButton(string title, string name) { }
        public string ScriptBlock { get; set; }
        public string EnabledScriptBlock { get; set; }
    }

    public class CreateLink : ToolbarButton { public CreateLink() : base("Create Link", "createlink") { } }

    public class ToolbarSeparator : ToolbarItem { }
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
