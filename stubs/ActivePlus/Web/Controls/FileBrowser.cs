// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.FileBrowser): a listing of a folder below
// RootFolder with its subfolders and files. Folders open with a click, files download with a click (FileDownload),
// a file can be sent in (FileUpload), and files are chosen with radio buttons (SelectedValue, a path relative to
// RootFolder with '/') or, with MultiSelection, with check boxes (CheckAll.SelectedValues, names in CurrentFolder).
// CurrentFolder and the file names in the events are full paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ActivePlus.Text;

namespace ActivePlus.Web.Controls
{
    public delegate void FileUploadEventHandler(object sender, FileEventArgs e);
    public delegate void FileDownloadEventHandler(object sender, FileEventArgs e);

    public class FileEventArgs : EventArgs
    {
        public FileEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }
    }

    public class FolderEventArgs : EventArgs
    {
        public FolderEventArgs(string folderName)
        {
            FolderName = folderName;
        }

        public string FolderName { get; private set; }
    }

    public class FileBrowserStrings
    {
        public string FileUploadString { get; set; }
        public string HeaderNameString { get; set; }
        public string HeaderDateString { get; set; }
        public string HeaderSizeString { get; set; }
        public string NoItemInViewString { get; set; }
        public string FileDownloadToolTip { get; set; }
        public string FolderBrowseToolTip { get; set; }
        public string FolderParentBrowseToolTip { get; set; }
        public string ConfirmOverwriteString { get; set; }
        public string ConfirmWrongFileTypeString { get; set; }
    }

    public class FileBrowserCss
    {
        public string TableCssClass { get; set; }
        public string HeaderCssClass { get; set; }
        public string ItemCssClass { get; set; }
        public string SelectItemCssClass { get; set; }
        public string FolderNameCssClass { get; set; }
        public string FileUploadCssClass { get; set; }
    }

    public class FileBrowserImages
    {
        public string SmallDefaultFileUrl { get; set; }
        public string SmallFolderUrl { get; set; }
        public string SmallParentFolderUrl { get; set; }
        public string FileUploadUrl { get; set; }
    }

    public class FileBrowser : WebControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        SelectAllCheckBox _checkAll;

        public FileBrowser() : base(HtmlTextWriterTag.Div)
        {
            Strings = new FileBrowserStrings();
            Css = new FileBrowserCss();
            Images = new FileBrowserImages();
        }

        // File extension (".gif") to icon address; files without an entry get Images.SmallDefaultFileUrl.
        public static StringDictionary ExtensionsUrlsAssociations { get; set; }

        public FileBrowserStrings Strings { get; private set; }
        public FileBrowserCss Css { get; private set; }
        public FileBrowserImages Images { get; private set; }

        public event FileUploadEventHandler FileUpload;
        public event FileDownloadEventHandler FileDownload;
        public event EventHandler<FolderEventArgs> FolderChange;

        public string RootFolder
        {
            get { return (string)ViewState["RootFolder"]; }
            set { SetState("RootFolder", value); }
        }

        // The folder shown, RootFolder when unset or when the value lies outside RootFolder.
        public string CurrentFolder
        {
            get
            {
                string folder = (string)ViewState["CurrentFolder"];
                if (RootFolder == null) return folder;
                if (string.IsNullOrEmpty(folder)) return FullRoot;
                folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
                return IsBelowRoot(folder) || folder.Equals(FullRoot, StringComparison.OrdinalIgnoreCase) ? folder : FullRoot;
            }
            set { SetState("CurrentFolder", value); }
        }

        public DirectoryInfo CurrentDir
        {
            get { return new DirectoryInfo(CurrentFolder); }
        }

        public bool MultiSelection
        {
            get { return (bool?)ViewState["MultiSelection"] ?? false; }
            set { SetState("MultiSelection", value); }
        }

        // Without upload.
        public bool ReadOnly
        {
            get { return (bool?)ViewState["ReadOnly"] ?? false; }
            set { SetState("ReadOnly", value); }
        }

        // A regular expression; only files whose names match it (ignoring case) are listed.
        public string Filter
        {
            get { return (string)ViewState["Filter"] ?? string.Empty; }
            set { SetState("Filter", value); }
        }

        // Null when nothing is chosen. A full path below RootFolder is stored relative to it.
        public string SelectedValue
        {
            get
            {
                string value = (string)ViewState["SelectedValue"];
                return string.IsNullOrEmpty(value) ? null : value;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && RootFolder != null && Path.IsPathRooted(value) && IsBelowRoot(value)) value = ToVirtual(value);
                ViewState["SelectedValue"] = value == null ? null : value.Replace('\\', '/');
            }
        }

        public SelectAllCheckBox CheckAll
        {
            get
            {
                EnsureChildControls();
                return _checkAll;
            }
        }

        // The file sent with the last upload.
        public HttpPostedFile PostedFile { get; private set; }

        public FileInfo GetFileInfoFromVirtualFileName(string virtualFileName)
        {
            if (Path.IsPathRooted(virtualFileName)) return new FileInfo(virtualFileName);
            return new FileInfo(Path.Combine(RootFolder ?? string.Empty, virtualFileName.Replace('\\', '/').TrimStart('/').Replace('/', Path.DirectorySeparatorChar)));
        }

        // Reads the folder again before the next rendering.
        public void RefreshData()
        {
            ChildControlsCreated = false;
        }

        // A changed setting makes the listing be built again.
        void SetState(string key, object value)
        {
            if (Equals(ViewState[key], value)) return;
            ViewState[key] = value;
            ChildControlsCreated = false;
        }

        string UploadFieldName
        {
            get { return UniqueID + IdSeparator + "upload"; }
        }

        string FullRoot
        {
            get { return Path.GetFullPath(RootFolder).TrimEnd(Path.DirectorySeparatorChar); }
        }

        bool IsBelowRoot(string path)
        {
            return path.StartsWith(FullRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        // A path below RootFolder made relative to it, with '/'.
        string ToVirtual(string path)
        {
            return path.Substring(FullRoot.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
        }

        // Ticked names stay ticked when the listing is built again.
        protected override void CreateChildControls()
        {
            ArrayList ticked = _checkAll == null ? new ArrayList() : _checkAll.SelectedValues;
            Controls.Clear();
            _checkAll = new SelectAllCheckBox();
            _checkAll.ID = "all";
            if (Page == null || RootFolder == null || !CurrentDir.Exists) return;
            DirectoryInfo dir = CurrentDir;

            HtmlGenericControl folderName = new HtmlGenericControl("div");
            folderName.Attributes["class"] = Css.FolderNameCssClass;
            folderName.InnerText = "/" + (IsBelowRoot(dir.FullName) ? ToVirtual(dir.FullName.TrimEnd(Path.DirectorySeparatorChar)) : string.Empty);
            Controls.Add(folderName);

            Table table = new Table();
            table.CssClass = Css.TableCssClass;
            Controls.Add(table);
            TableRow header = AddRow(table, Css.HeaderCssClass);
            if (MultiSelection) header.Cells[0].Controls.Add(_checkAll);
            AddCell(header, Strings.HeaderNameString);
            AddCell(header, Strings.HeaderSizeString);
            AddCell(header, Strings.HeaderDateString);

            if (IsBelowRoot(CurrentFolder))
                AddItemRow(table, ticked, null, "..", "u", Images.SmallParentFolderUrl, Strings.FolderParentBrowseToolTip, null, null);

            List<string> fileNames = new List<string>();
            int items = 0;
            foreach (DirectoryInfo d in dir.GetDirectories())
                AddItemRow(table, ticked, MultiSelection ? d.Name : null, d.Name, "d:" + d.Name, Images.SmallFolderUrl, Strings.FolderBrowseToolTip, null, d.LastWriteTime.ToString("g"), items++);
            foreach (FileInfo f in dir.GetFiles())
            {
                fileNames.Add(f.Name.ToLowerInvariant());
                if (Filter.Length > 0 && !System.Text.RegularExpressions.Regex.IsMatch(f.Name, Filter, System.Text.RegularExpressions.RegexOptions.IgnoreCase)) continue;
                string icon = ExtensionsUrlsAssociations == null ? null : ExtensionsUrlsAssociations[f.Extension];
                TableRow row = AddItemRow(table, ticked, f.Name, f.Name, "f:" + f.Name, icon ?? Images.SmallDefaultFileUrl, Strings.FileDownloadToolTip,
                    ByteUnit.ToString(f.Length), f.LastWriteTime.ToString("g"), items++);
                if (!MultiSelection && ToVirtual(f.FullName) == SelectedValue) row.CssClass = Css.SelectItemCssClass;
            }
            if (items == 0) AddCell(AddRow(table, Css.ItemCssClass), Strings.NoItemInViewString).ColumnSpan = 3;

            if (!ReadOnly) AddUpload(fileNames);
        }

        static TableRow AddRow(Table table, string css)
        {
            TableRow row = new TableRow();
            row.CssClass = css;
            row.Cells.Add(new TableCell());
            table.Rows.Add(row);
            return row;
        }

        static TableCell AddCell(TableRow row, string text)
        {
            TableCell cell = new TableCell();
            cell.Text = HttpUtility.HtmlEncode(text);
            row.Cells.Add(cell);
            return cell;
        }

        // One listed item: a choice box (check box for a name, or radio button for a file in single selection), then
        // the icon and name as a link raising the postback argument, then size and date.
        TableRow AddItemRow(Table table, ArrayList ticked, string selectName, string name, string argument, string icon, string toolTip, string size, string date, int index = -1)
        {
            TableRow row = AddRow(table, Css.ItemCssClass);
            if (selectName != null && MultiSelection)
            {
                SelectCheckBox check = new SelectCheckBox();
                check.ID = "s" + index;
                check.Value = selectName;
                check.Checked = ticked.Contains(selectName);
                check.SelectAllCheckBox = _checkAll;
                row.Cells[0].Controls.Add(check);
            }
            else if (selectName != null)
            {
                string value = ToVirtual(Path.Combine(CurrentFolder, selectName));
                row.Cells[0].Controls.Add(new LiteralControl(string.Format("<input type=\"radio\" name=\"{0}\" value=\"{1}\"{2} />",
                    UniqueID, HttpUtility.HtmlAttributeEncode(value), value == SelectedValue ? " checked=\"checked\"" : string.Empty)));
            }
            TableCell cell = new TableCell();
            HyperLink link = new HyperLink();
            link.NavigateUrl = Page.ClientScript.GetPostBackClientHyperlink(this, argument);
            link.ToolTip = toolTip;
            if (!string.IsNullOrEmpty(icon)) link.Controls.Add(new LiteralControl("<img src=\"" + HttpUtility.HtmlAttributeEncode(icon) + "\" alt=\"\" /> "));
            link.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(name)));
            cell.Controls.Add(link);
            row.Cells.Add(cell);
            AddCell(row, size);
            AddCell(row, date);
            return row;
        }

        // A file input and a link that sends the file; the link asks first when the name does not match Filter or
        // when a file of that name is already there.
        void AddUpload(List<string> fileNames)
        {
            Page.Form.Enctype = "multipart/form-data";
            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Attributes["class"] = Css.FileUploadCssClass;
            string inputId = ClientID + "_upload";
            div.Controls.Add(new LiteralControl(string.Format("<input type=\"file\" id=\"{0}\" name=\"{1}\" /> ", inputId, UploadFieldName)));
            StringBuilder check = new StringBuilder();
            check.AppendFormat("var f=document.getElementById('{0}').value.replace(/^.*[\\\\\\/]/,'');if(!f)return false;", inputId);
            if (Filter.Length > 0)
                check.AppendFormat("if(!new RegExp('{0}','i').test(f)&&!confirm('{1}'))return false;",
                    Javascript.QuoteJScriptString(Filter, false), Javascript.QuoteJScriptString(Strings.ConfirmWrongFileTypeString, false));
            check.AppendFormat("if(',{0},'.indexOf(','+f.toLowerCase()+',')>=0&&!confirm('{1}'))return false;",
                Javascript.QuoteJScriptString(string.Join(",", fileNames), false), Javascript.QuoteJScriptString(Strings.ConfirmOverwriteString, false));
            RollOverButton send = new RollOverButton();
            send.ImageUrl = Images.FileUploadUrl;
            send.Text = Strings.FileUploadString;
            send.OnClientClick = check.ToString();
            send.Attributes["href"] = Page.ClientScript.GetPostBackClientHyperlink(this, "up");
            div.Controls.Add(send);
            Controls.Add(div);
        }

        void IPostBackEventHandler.RaisePostBackEvent(string argument)
        {
            if (argument == "u" || argument.StartsWith("d:"))
            {
                CurrentFolder = argument == "u" ? Path.GetDirectoryName(CurrentFolder) : Path.Combine(CurrentFolder, argument.Substring(2));
                if (FolderChange != null) FolderChange(this, new FolderEventArgs(CurrentFolder));
            }
            else if (argument.StartsWith("f:"))
            {
                if (FileDownload != null) FileDownload(this, new FileEventArgs(Path.Combine(CurrentFolder, Path.GetFileName(argument.Substring(2)))));
            }
            else if (argument == "up" && !ReadOnly)
            {
                PostedFile = Page.Request.Files[UploadFieldName];
                if (PostedFile != null && PostedFile.FileName.Length > 0 && FileUpload != null)
                    FileUpload(this, new FileEventArgs(Path.Combine(CurrentFolder, Path.GetFileName(PostedFile.FileName.Replace('\\', '/')))));
                ChildControlsCreated = false;
            }
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            SelectedValue = postCollection[postDataKey];
            return false;
        }

        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
        }
    }
}
