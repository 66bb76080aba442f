/*
 * Lists the mailings of every account in Accounts in a repeater, grouped by account, with a
 * mailings toolbar (create, delete, duplicate, rename, open sample) and a preferences toolbar
 * (themes). The list is built once into view state as ID-only items that reload their mailing on
 * demand. The header's select-all checkbox is captured while the repeater creates its rows. On
 * postback, OnLoad reads the selected IDs, the click handler acts on them, and ItemDataBound
 * re-applies them when the repeater rebinds. Before rendering, the toolbar's client events are
 * wrapped so the browser refuses to act when nothing is selected.
 */
using System;
using System.Web.UI;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using ActivePlus.Web;
using ActivePlus.Text;
using ActivePlus.Localization;

using welnoRen.Resources;

using welnoRen.Model;
using welnoRen.Model.Exceptions;

using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;

using Image = welnoRen.UI.Web.Constants.Image;

namespace welnoRen.UI.Web
{
    public class _default : ProjectPageBase
    {
        #region Controls

        protected WebPart _wpMailings;
        protected MultiRenderMailerPanel MultiRenderMailerPanel;
        protected WebPart _wpPreferences;
        protected UpdatePanel MailingsPanel;
        protected Repeater _rptMailings;

        #endregion

        #region Constants

        /// <summary>
        /// Item keys shared by the toolbar items, the click-handler switch and the Items lookups in
        /// Page_PreRender; all but Duplicate are also the resource names of their labels.
        /// </summary>
        protected const String Create = "Create";
        protected const String Delete = "Delete";
        protected const String Duplicate = "Duplicate";
        protected const String OpenSample = "OpenSample";
        protected const String Themes = "Themes";
        protected const String Rename = "Rename";

        #endregion

        #region Protected members

        /// <summary>
        /// CSS class for the row being created; ItemCreated sets or toggles it between rptitem and
        /// rptaltitem for each row, and the footer resets it.
        /// </summary>
        protected String _sClass = "rptitem";
        /// <summary>
        /// Account of the previous row, used to spot where one account's mailings end; null before
        /// the first row of a binding.
        /// </summary>
        protected String _sCurrentAccount;

        /// <summary>
        /// True when the row being created is the first of its account.
        /// </summary>
        protected Boolean _bNewAccount;
        /// <summary>
        /// Header's select-all checkbox, set in ItemCreated; null until the repeater header has
        /// been created.
        /// </summary>
        protected SelectAllCheckBox _chkAll;

        #endregion
        #region Private members

        /// <summary>
        /// IDs that were checked when the postback was sent, kept so ItemDataBound can re-check
        /// them after a rebind; null on a first request, so no row starts checked.
        /// </summary>
        private ArrayList selectedValues;

        #endregion
        #region Events handlers

        protected override void OnLoad(EventArgs e)
    {
    try
    {
    base.OnLoad(e);
    // Subscribed on every request because event handlers added in code don't survive postbacks;
    // each state change rebinds the list through RefreshPanel.
    MultiRenderMailerPanel.StateChanged += new EventHandler(MultiRenderMailerPanel_StateChanged);

    if (IsPostBack)
    {
    // Relies on the repeater header already existing so _chkAll is set; the IDs are kept for
    // ItemDataBound to restore.
    selectedValues = _chkAll.SelectedValues;
    }
    }
    catch (Exception ex)
    {
    Common.RedirectDefaultError(ex);
    }
    }

    private void MultiRenderMailerPanel_StateChanged(object sender, EventArgs e)
    {
    RefreshPanel();
    }

    protected void Page_PreRender(Object sender, EventArgs e)
    {
    // Delete, Duplicate and Rename each get a client script that alerts when no mailing checkbox
    // is selected and otherwise runs the item's default client action.
    if (_wpMailings.Items.Count > 0)
    {
    WebPartItem oItem;
    oItem = _wpMailings.Items[Delete];
    // Delete also asks for confirmation, so the default event runs only if the confirm expression
    // is true. The message is escaped for single quotes because it lands inside a quoted script
    // string.
    oItem.ClientEvent = String.Format(
    "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{" +
    "alert('{1}');" +
    "}} else if({2}) {{" +
    "{3}" +
    "}}",
    _chkAll.ClientID,
    StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
    Common.SetJavascriptConfirm(Resource.GetString("MsgConfirmDeleteMailings"), false),
    _wpMailings.GetDefaultClientEvent(oItem));

    oItem = _wpMailings.Items[Duplicate];
    oItem.ClientEvent = String.Format(
    "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{" +
    "alert('{1}');" +
    "}} else {{" +
    "{2}" +
    "}}",
    _chkAll.ClientID,
    StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
    _wpMailings.GetDefaultClientEvent(oItem));

    oItem = _wpMailings.Items[Rename];
    oItem.ClientEvent = String.Format(
    "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{" +
    "alert('{1}');" +
    "}} else {{" +
    "{2}" +
    "}}",
    _chkAll.ClientID,
    StringUtility.Escape(Resource.GetString("MsgNoMailingSelected"), "'"),
    _wpMailings.GetDefaultClientEvent(oItem));

    _chkAll.Focus();
    }
    }

    protected void _wpMailings_Click(object sender, WebPartClickEventArgs e)
    {
    // Response.Redirect ends the request by throwing ThreadAbortException; the empty catch below
    // keeps that exception from reaching the general handler, which would send the user to the
    // error page.
    try
    {
    ArrayList alSelectedValues = _chkAll.SelectedValues;

    switch (e.ClickedItem)
    {
    case Create:
    Response.Redirect("createmailing.aspx");
    break;
    case Delete:
    // Each selected ID resolves its own account, so mailings of several accounts can be deleted at
    // once, and IDs whose account is null are skipped. The cached list in view state is trimmed
    // too before the page reloads.
    if (alSelectedValues.Count > 0)
    {
    foreach (String sMailingId in alSelectedValues)
    {
    Account oAccount = WelnorenServer.GetAccount(sMailingId);
    if (oAccount != null)
    {
    oAccount.DeleteMailing(sMailingId);
    Mailings.Remove(Mailings[sMailingId]);
    }
    }
    Common.ReloadPage();
    }
    break;
    case Duplicate:
    // Duplicate and Rename need exactly one selection: zero or two selected IDs both raise
    // ErrMustSelectOneMailing.
    if (alSelectedValues.Count != 1)
    {
    throw welnoRen.Model.Common.ResourceException("ErrMustSelectOneMailing");
    }

    String sDuplicateMailingId = (String) alSelectedValues[0];
    // The mailing's own account must allow creating mailings, and the mailing must be valid,
    // before the browser goes to duplicatemailing.aspx with the URL-encoded ID in the mlg
    // parameter.
    if (!WelnorenServer.GetAccount(sDuplicateMailingId).Security.CreateMailings)
    {
    throw new AccessDeniedException();
    }
    if (!WelnorenServer.GetMailing(sDuplicateMailingId).IsValid)
    {
    throw welnoRen.Model.Common.ResourceException("ErrCannotDuplicateMailingNotValid");
    }
    Response.Redirect(
    String.Format("duplicatemailing.aspx?{0}={1}", "mlg", HttpUtility.UrlEncode(sDuplicateMailingId)));
    break;
    case Rename:
    if (alSelectedValues.Count != 1)
    {
    throw welnoRen.Model.Common.ResourceException("ErrMustSelectOneMailing");
    }

    String sRenameMailingId = (String) alSelectedValues[0];
    // Same permission and validity checks as Duplicate, with the rename-specific error and target
    // page.
    if (!WelnorenServer.GetAccount(sRenameMailingId).Security.CreateMailings)
    {
    throw new AccessDeniedException();
    }
    if (!WelnorenServer.GetMailing(sRenameMailingId).IsValid)
    {
    throw welnoRen.Model.Common.ResourceException("ErrCannotRenameMailingNotValid");
    }
    Response.Redirect(
    String.Format("renamemailing.aspx?{0}={1}", "mlg", HttpUtility.UrlEncode(sRenameMailingId)));
    break;
    case OpenSample:
    Response.Redirect("sample.aspx");
    break;
    }
    }
    catch (System.Threading.ThreadAbortException) {}
    catch (Exception ex)
    {
    Common.RedirectDefaultError(ex);
    }
    }

    protected void _wpPreferences_Click(object sender, WebPartClickEventArgs e)
    {
    if (e.ClickedItem == Themes)
    {
    Response.Redirect("theme.aspx");
    }
    }

    protected void _rptMailings_ItemCreated(object sender, RepeaterItemEventArgs e)
    {
    RepeaterItem item = e.Item;

    switch (item.ItemType)
    {
    case ListItemType.Item:
    case ListItemType.AlternatingItem:
    {
    // Rows with no matching entry in the cached list leave _bNewAccount as it was.
    if (Mailings.Count > item.ItemIndex)
    {
    String sCurrentAccount = Mailings[item.ItemIndex].Account;
    // A first row or a change of account marks a new account: accounts A, A, A, B give new, same,
    // same, new.
    if (_sCurrentAccount == null)
    {
    _sCurrentAccount = sCurrentAccount;
    _bNewAccount = true;
    }
    else if (_sCurrentAccount != sCurrentAccount)
    {
    _sCurrentAccount = sCurrentAccount;
    _bNewAccount = true;
    }
    else
    {
    _bNewAccount = false;
    }
    }

    SelectCheckBox chk = item.FindControl("_chk") as SelectCheckBox;
    if (chk != null)
    {
    // Links each row checkbox to the header's select-all box, which the header row has already
    // captured.
    chk.SelectAllCheckBox = _chkAll;
    }

    // The first row of each account always gets rptaltitem and the rows after it alternate, so A,
    // A, A, B render as rptaltitem, rptitem, rptaltitem, rptaltitem.
    if (_bNewAccount)
    {
    _sClass = "rptaltitem";
    }
    else
    {
    SwitchItemClass();
    }
    }
    break;
    case ListItemType.Header:
    // A new binding starts the accounts' rows again.
    _sCurrentAccount = null;
    _chkAll = (SelectAllCheckBox) item.FindControl("_chkAll");
    // The same checkbox is shared with both web parts of the mailer panel.
    MultiRenderMailerPanel.MailerWebPart.CheckAll = _chkAll;
    MultiRenderMailerPanel.RenderWebPart.CheckAll = _chkAll;
    break;
    case ListItemType.Footer:
    _sClass = "rptitem";
    break;
    default:
    // Other row types, such as separators, also advance the alternation.
    if (_bNewAccount)
    {
    _sClass = "rptaltitem";
    }
    else
    {
    SwitchItemClass();
    }
    break;
    }
    }

    protected void _rptMailings_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
    SelectCheckBox chk = e.Item.FindControl("_chk") as SelectCheckBox;
    if (chk != null)
    {
    // Restores the check state read in OnLoad, so rows rebuilt by RefreshPanel keep the user's
    // selection.
    chk.Checked = IsInSelectedValues(chk.Value);
    }
    }

    #endregion

    #region Protected properties

    protected WebPartItemCollection MailingItems
    {
    get
    {
    WebPartItemCollection oWpItems = new WebPartItemCollection();

    // Create and OpenSample need at least one account that may create mailings; Delete, Clone and
    // Rename also need at least one mailing. The last constructor argument carries that result for
    // each item.
    Boolean bCanCreate = WelnorenServer.Accounts.WhoCanCreateMailings.Count > 0;

    oWpItems.Add(new WebPartRedirectItem
    (Create, Resource.GetString(Create), Resource.GetString("CreateMailingTitle"),
    Image.AddIcon, Image.AddDisabledIcon, bCanCreate));

    oWpItems.Add(new WebPartItem
    (Delete, Resource.GetString(Delete), Resource.GetString("DeleteMailingTitle"),
    Image.DeleteIcon, Image.DeleteDisabledIcon, bCanCreate && Mailings.Count > 0));

    oWpItems.Add(new WebPartRedirectItem
    (Duplicate, Resource.GetString("Clone"), Resource.GetString("CloneMailingTitle"),
    Image.CloneIcon, Image.CloneDisabledIcon, bCanCreate && Mailings.Count > 0));

    oWpItems.Add(new WebPartRedirectItem
    (Rename, Resource.GetString(Rename), Resource.GetString("RenameMailingTitle"),
    Image.RenameIcon, Image.RenameDisabledIcon, bCanCreate && Mailings.Count > 0));

    oWpItems.Add(new WebPartRedirectItem
    (OpenSample, Resource.GetString(OpenSample), Resource.GetString("OpenSampleTitle"),
    Image.FileMilIcon, Image.FileMilDisabledIcon, bCanCreate));

    return oWpItems;
    }
    }

    protected WebPartItemCollection PreferencesItems
    {
    get
    {
    WebPartItemCollection oWpItems = new WebPartItemCollection();

    // Themes depends only on the private label allowing theme changes.
    oWpItems.Add(new WebPartRedirectItem
    (Themes, Resource.GetString(Themes), Resource.GetString("ThemeTitle"),
    Image.ThemeIcon, Image.ThemeDisabledIcon, WelnorenServer.PrivateLabel.CanChangeTheme));

    return oWpItems;
    }
    }

    protected MailingItemCollection Mailings
    {
    get
    {
    // Built once and kept in view state, so later postbacks reuse the same list and order without
    // re-reading accounts; Delete trims it directly.
    if (ViewState["Mailings"] == null)
    {
    MailingItemCollection oMailings = new MailingItemCollection();
    // Accounts, and the mailings within each account, come from sorted dictionaries in key order,
    // so each account's mailings are contiguous, and the account grouping in ItemCreated depends
    // on that.
    SortedDictionary<String, Account>.ValueCollection oColAccounts = Accounts.Values;
    foreach (Account oAccount in oColAccounts)
    {
    SortedDictionary<String, Mailing>.ValueCollection oMailingsAccount = oAccount.Mailings.Values;
    foreach (Mailing oMlg in oMailingsAccount)
    {
    oMailings.Add(MailingItem.BuildMailingItem(oMlg));
    }
    }
    // If there are no mailings but context has ended, then throw exception
    if (oMailings.Count == 0 && !Common.IsContextValid)
    {
    throw new ApplicationException();
    }
    ViewState["Mailings"] = oMailings;
    }

    return (MailingItemCollection) ViewState["Mailings"];
    }
    }

    #endregion

    #region Private methods

    private void SwitchItemClass()
    {
    _sClass = _sClass == "rptitem" ? "rptaltitem" : "rptitem";
    }

    private Boolean IsInSelectedValues(Object value)
    {
    // Nothing is selected on a first request, when selectedValues is null.
    if (selectedValues == null || selectedValues.Count == 0)
    {
    return false;
    }
    String sValue = (String) value;
    foreach (Object oSelectedValue in selectedValues)
    {
    // Case-sensitive comparison, unlike the case-insensitive ID lookup in MailingItemCollection.
    if (String.Compare((String) oSelectedValue, sValue) == 0)
    {
    return true;
    }
    }
    return false;
    }

    private void RefreshPanel()
    {
    _rptMailings.DataBind();
    // Update pushes the rebound rows to the browser through the mailings UpdatePanel.
    MailingsPanel.Update();
    }

    #endregion

    #region Nested types

    /// <summary>
    /// Serializable so the whole list can be stored in view state.
    /// </summary>
    [Serializable]
    public sealed class MailingItemCollection : List<MailingItem>
    {
    /// <summary>
    /// Linear search by mailing ID that ignores case; returns null when no item matches.
    /// </summary>
    public MailingItem this[String id]
    {
    get
    {
    foreach (MailingItem oItem in this)
    {
    if (String.Compare(id, oItem.ID, true) == 0)
    {
    return oItem;
    }
    }
    return null;
    }
    }
    }

    /// <summary>
    /// Only the ID is serialized. After each postback the mailing is reloaded from the current
    /// server on first access, so the shown values come from the server, not from view state.
    /// </summary>
    [Serializable]
    public sealed class MailingItem
    {
    private readonly String _id;

    [NonSerialized]
    private Mailing _mailing;

    public MailingItem(String id)
    {
    _id = id;
    }

    public static MailingItem BuildMailingItem(Mailing mailing)
    {
    if (mailing == null)
    {
    // A null mailing yields a null item.
    return null;
    }
    return new MailingItem(mailing.ID);
    }

    private Mailing Mailing
    {
    get
    {
    if (_mailing == null)
    {
    _mailing = Common.GetCurrentServer().GetMailing(_id);
    }
    return _mailing;
    }
    }

    public String ID
    {
    get { return _id; }
    }

    public String Name
    {
    get { return Mailing.Name; }
    }

    public String Render
    {
    get
    {
    // Invalid mailings show the localized NotAvailable text instead of their settings; Mailer and
    // Schedule follow the same rule.
    if (!IsValid)
    {
    return Resource.GetString("NotAvailable");
    }
    return Mailing.Render.ToString();
    }
    }

    public String Mailer
    {
    get
    {
    if (!IsValid)
    {
    return Resource.GetString("NotAvailable");
    }
    return Mailing.Mailer.ToString();
    }
    }

    public DateTime Modified
    {
    get { return Mailing.Project.ModificationDate; }
    }

    public String Schedule
    {
    get
    {
    if (!IsValid)
    {
    return Resource.GetString("NotAvailable");
    }
    // If reading the schedule raises AccessDeniedException, NotAvailable is shown as well.
    try
    {
    return Mailing.Schedule.ToShortScheduleString();
    }
    catch (AccessDeniedException)
    {
    return Resource.GetString("NotAvailable");
    }
    }
    }

    /// <summary>
    /// Compared between consecutive rows in ItemCreated to group them by account.
    /// </summary>
    public String Account
    {
    get { return Mailing.Account.Name; }
    }

    public Boolean IsValid
    {
    get { return Mailing.IsValid; }
    }

    public String Url
    {
    get { return ProjectItemManager.BuildRootUrl(ID); }
    }
    }

    #endregion
    }
}
