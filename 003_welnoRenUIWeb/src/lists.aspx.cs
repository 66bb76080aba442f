/*
 * Runs the page for the current mailing's receivers lists or blacklists. A repeater shows the
 * working set of lists. Toolbar items add a list through the data source wizard, or delete, clone,
 * enable or disable the checked lists, and per-row links move a list up or down. Toolbar and move
 * actions change only the working collections and set MailingListsDirty; the mailing is changed
 * only when the save bar's Save button copies the working set into it and saves. OnInit fixes the
 * list type, data binding captures the select-all checkbox and wires the move links, and
 * OnPreRender uses that checkbox for client-side selection checks. Names of deleted lists that own
 * message rules are gathered in ListsWithRules, so a confirm on Save can decide, through a hidden
 * field, whether those rules are deleted too.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ActivePlus.Text;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.UI.Web.Constants;
using Resource = welnoRen.Resources.Resource;
using Image = welnoRen.UI.Web.Constants.Image;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;

namespace welnoRen.UI.Web
{
    public class lists : ListsBase
    {
        #region Fields (12)

        protected WebPart _wpLists;
        /// <summary>
        /// Carries the answer of the client confirm about deleting rules: OnPreRender makes the
        /// Save click write the JavaScript boolean into it, and DeleteRules reads it on the
        /// following postback.
        /// </summary>
        protected HiddenField hfRules;
        protected Repeater _rpt;
        protected SaveBar _sb;
        //
        protected const string Add = "add";
        protected const string Delete = "delete";
        protected const string Clone = "clone";
        protected const string Enable = "enable";
        protected const string Disable = "disable";
        //
        private ListType _listType;
        /// <summary>
        /// Set from the repeater header during data binding. Its SelectedValues are the keys of the
        /// checked lists and its ClientID feeds the client selection checks, so the header must be
        /// bound before a toolbar click or OnPreRender uses it.
        /// </summary>
        protected SelectAllCheckBox _chkAll;
        protected string _cssClass = "rptitem";

        #endregion Fields

        #region Methods (18)


        // Protected Methods (16) 
        protected void _rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            RepeaterItem ri = e.Item;
            ListItemType lit = ri.ItemType;
            // For item control find item checkboxes
            if (lit == ListItemType.Header)
            {
                SelectAllCheckBox qb = ri.FindControl("_chkAll") as SelectAllCheckBox;
                if (qb != null)
                    _chkAll = qb;
            }
            
            // For item template bind the controls
            else if (lit == ListItemType.Item || lit == ListItemType.AlternatingItem)
            {
                // The row class alternates between the two values as rows are bound; the field
                // keeps the value set by the most recently bound row.
                _cssClass = (lit == ListItemType.Item ? "rptaltitem" : "rptitem");
                // Keep a reference to controls for later binding
                MoveTable mt = ri.FindControl("_mt") as MoveTable;
                if (mt != null)
                {
                    // The row index travels as the link parameter and is parsed back by the move
                    // handlers, e.g. the third row sends "2" and the handler calls MoveUp(2) or
                    // MoveDown(2) on the working collection.
                    string idx  = ri.ItemIndex.ToString();
                    mt.MoveUpLink.Click += new LinkClickEventHandler(lnkMoveUp_Click);
                    mt.MoveUpLink.ClickParam = idx;
                    mt.MoveDownLink.Click += new LinkClickEventHandler(lnkMoveDown_Click);
                    mt.MoveDownLink.ClickParam = idx;
                }
            }
        }

        private void lnkMoveUp_Click(object sender, LinkClickEventArgs e)
        {
            try
            {
                // The index is applied to the working collection of the current list type;
                // Int32.Parse throws on a non-numeric parameter, and that exception ends in the
                // error redirect below.
                if (ProjectLists.ListType == ListType.Receivers)
                    CurrentReceiversLists.MoveUp(Int32.Parse(e.Param));
                else
                    CurrentBlackLists.MoveUp(Int32.Parse(e.Param));

                // Marks unsaved changes: ListsPartItems then disables Add, and GetListEnabled
                // turns off the edit and view links until Save.
                MailingListsDirty = true;

                // The ThreadAbortException that follows the reload's redirect is caught on its
                // own, so it is not routed to the error page.
                ReloadPage();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This is thrown after Response.Redirect, simply ignore it.
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }

        /// <summary>
        /// Same steps as lnkMoveUp_Click, but moves the list one place down.
        /// </summary>
        private void lnkMoveDown_Click(object sender, LinkClickEventArgs e)
        {
            try
            {
                if (ProjectLists.ListType == ListType.Receivers)
                    CurrentReceiversLists.MoveDown(Int32.Parse(e.Param));
                else
                    CurrentBlackLists.MoveDown(Int32.Parse(e.Param));

                MailingListsDirty = true;

                ReloadPage();
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This is thrown after Response.Redirect, simply ignore it.
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }

        /// <summary>
        /// Dispatches on the clicked toolbar key; a key that matches no case falls through the
        /// switch with no effect.
        /// </summary>
        protected void _wpLists_Click(object sender, WebPartClickEventArgs e)
        {
            try
            {
                switch (e.ClickedItem)
                {
                    case Add:
                        // Add new list to the current mailing
                        DataSourceWizardBase wb = new DataSourceWizardBase();
                        string redir = ProjectLists.Selected.BuildUrl("listname.aspx", true);

                        // The container gets the entry type from TypeList, this page's raw URL,
                        // the listname.aspx URL of the selected item and the list congratulations
                        // URL; OnLoad reads the finished container when the browser comes back
                        // here.
                        wb.CurrentContainer = new DataSourceWizardContainer(
                            (TypeList == ListType.Receivers ? DataSourceWizardEntry.ReceiversList : DataSourceWizardEntry.BlackList),                            
                            Request.RawUrl,
                            redir,
                            DataSourceWizardBase.GetListCongratulationsUrl());
                        
                        wb.MoveFirst();

                        break;

                    case Delete:
                        // Delete all the selected lists and rules created for them
                        foreach (string s in _chkAll.SelectedValues)
                        {                            
                            // The dirty flag is set for each selected key before the lookup, so it
                            // is already set even if the removal that follows fails.
                            SetDirtyFlag();

                            // Save rule name
                            List l = (ProjectLists.ListType == ListType.Receivers
                                          ? CurrentReceiversLists[s] as List
                                          : CurrentBlackLists[s]);

                            // A list that owns message rules in this mailing has its name recorded
                            // once in ListsWithRules; that collection drives the confirm shown on
                            // Save and the rule deletion in DeleteRules.
                            if (l.GetUnderlyingMessageRules(Mailing).Count > 0)
                            {
                                if (ListsWithRules.IndexOf(l.Name) == -1)
                                    ListsWithRules.Add(l.Name);
                            }

                            // Removal touches only the working collection; the mailing keeps the
                            // list until Save replaces its lists with the working set.
                            if (ProjectLists.ListType == ListType.Receivers)
                                CurrentReceiversLists.Remove((ReceiversList)l);
                            else
                                CurrentBlackLists.Remove((BlackList)l);
                        }
                        

                        ReloadPage();
                        break;

                    case Clone:

                        foreach (string s in _chkAll.SelectedValues)
                        {                         
                            SetDirtyFlag();
                            
                            if (ProjectLists.ListType == ListType.Receivers)
                            {
                                ReceiversList l = CurrentReceiversLists[s].Clone() as ReceiversList;
                                // The clone's name is computed by GetClonedName against the
                                // collection it is about to join.
                                l.Name = welnoRen.Model.Common.GetClonedName(l.Name, CurrentReceiversLists);
                                CurrentReceiversLists.Add(l);
                            }
                            else
                            {
                                BlackList l = CurrentBlackLists[s].Clone() as BlackList;
                                l.Name = welnoRen.Model.Common.GetClonedName(l.Name, CurrentBlackLists);
                                CurrentBlackLists.Add(l);
                            }
                        }
                        ReloadPage();
                        break;

                    case Enable:

                        if (ProjectLists.ListType == ListType.Receivers)
                        {
                            foreach (string s in _chkAll.SelectedValues)
                            {
                                // Enable and Disable set the dirty flag for every selected key,
                                // even when the list already has the requested state or no list is
                                // found for the key.
                                SetDirtyFlag();

                                List l = CurrentReceiversLists[s];
                                // Keys with no list are skipped by the null check.
                                if (l != null && !l.Enabled)                                
                                    CurrentReceiversLists[s].Enabled = true;
                            }
                        }
                        else
                        {
                            foreach (string s in _chkAll.SelectedValues)
                            {
                                SetDirtyFlag();

                                List l = CurrentBlackLists[s];
                                if (l != null && !l.Enabled)
                                    CurrentBlackLists[s].Enabled = true;
                            }
                        }

                        ReloadPage();
                        break;

                    case Disable:

                        if (ProjectLists.ListType == ListType.Receivers)
                        {
                            foreach (string s in _chkAll.SelectedValues)
                            {
                                SetDirtyFlag();

                                List l = CurrentReceiversLists[s];
                                if (l != null && l.Enabled)
                                    CurrentReceiversLists[s].Enabled = false;
                            }
                        }
                        else
                        {
                            foreach (string s in _chkAll.SelectedValues)
                            {
                                SetDirtyFlag();

                                List l = CurrentBlackLists[s];
                                if (l != null && l.Enabled)
                                    CurrentBlackLists[s].Enabled = false;
                            }
                        }

                        ReloadPage();

                        break;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This is thrown after Response.Redirect, simply ignore it.
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }

        /// <summary>
        /// Commits the working set in three steps: optional rule deletion, then the mailing's
        /// collection is cleared and refilled from the working collection, then the mailing is
        /// saved and the page reloaded.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (TypeList == ListType.Receivers)
                {
                    // Rule owners are looked up by name in ProjectLists.ReceiversLists, not in the
                    // working collection, because deleted lists have already been removed from the
                    // working collection.
                    DeleteRules<ReceiversList>(ProjectLists.ReceiversLists, ListsWithRules);
                    
                    // Clear followed by AddRange replaces the whole contents, so order changes,
                    // removals and clones in the working set carry over as they are.
                    Mailing.Receivers.Clear();
                    Mailing.Receivers.AddRange(CurrentReceiversLists);
                }
                else
                {
                    DeleteRules<BlackList>(ProjectLists.BlackLists, ListsWithRules);

                    Mailing.BlackLists.Clear();
                    Mailing.BlackLists.AddRange(CurrentBlackLists);
                }

                Mailing.Save();                
                Common.ReloadPage();                
            }
            catch (System.Threading.ThreadAbortException)
            {
                // This is thrown after Response.Redirect, simply ignore it.
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }

        /// <summary>
        /// Deletes the message rules of each list whose name matches an entry of listsWithRules,
        /// comparing names case-insensitively, and only when hfRules holds the confirm result true.
        /// The client writes "true" or "false", and the case-insensitive compare with
        /// Boolean.TrueString ("True") accepts "true"; an empty value, left when no confirm was
        /// shown, skips deletion. Every name is checked against every list, so a name that matches
        /// several lists deletes the rules of each.
        /// </summary>
        private void DeleteRules<T>(IEnumerable<T> lists, StringCollection listsWithRules)
            where T: List
        {
            // Check whether rules need to be deleted
            if (hfRules.Value.Length > 0 && string.Compare(hfRules.Value, Boolean.TrueString, true) == 0)
            {
                foreach (string ruleName in listsWithRules)
                {
                    foreach (T l in lists)
                    {
                        if (string.Compare(l.Name, ruleName, true) == 0)
                        {
                            l.DeleteUnderlyingMessageRules();                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Snapshot array of the working collection for the current list type; the cast gives both
        /// branches of the conditional a common type.
        /// </summary>
        protected IList<List> CurrentMailingLists
        {
            get
            {
                return ProjectLists.ListType == ListType.Receivers
                    ? CurrentReceiversLists.ToArray()
                    : (IList<List>)CurrentBlackLists.ToArray();
            }
        }

        public override ProjectLists ProjectListsItem
        {
            get
            {
                // The as cast yields null when the selected project item is not a ProjectLists.
                return ProjectItemManager.Current.Selected as ProjectLists;
            }
        }

        public override ListType TypeList
        {
            get
            {
                return _listType;
            }
            set
            {
                _listType = value;
            }
        }

        /// <summary>
        /// Builds a fresh toolbar on each get. Add needs the right to modify mailings and no
        /// unsaved changes, because it leaves for the wizard. Delete, Clone, Enable and Disable
        /// need the modify right and at least one list in the working collection.
        /// </summary>
        protected WebPartItemCollection ListsPartItems
        {
            get
            {
                WebPartItemCollection items = new WebPartItemCollection();
                bool modifiable = Security.ModifyMailings;                

                if (_listType == ListType.Receivers)
                {
                    items.Add(new WebPartRedirectItem(
                        Add,
                        Resource.GetString("Add"),
                        Resource.GetString("AddListTitle"),
                        Image.ReceiversListsIcon,
                        Image.ReceiversListsDisabledIcon,
                        modifiable && !MailingListsDirty));                    
                }                
                else
                {
                    items.Add(new WebPartRedirectItem(
                        Add,
                        Resource.GetString("Add"),
                        Resource.GetString("AddBlackListTitle"),
                        Image.BlackListsIcon,
                        Image.BlackListsDisabledIcon,
                        modifiable && !MailingListsDirty));
                }

                bool enable;
                if (ProjectLists.ListType == ListType.Receivers)
                    enable = CurrentReceiversLists.Count > 0;
                else
                    enable = CurrentBlackLists.Count > 0;

                items.Add(new WebPartItem(
                    Delete,
                    Resource.GetString("Delete"),
                    Resource.GetString("DeleteListTitle"),
                    Image.DeleteIcon,
                    Image.DeleteDisabledIcon,
                    modifiable && enable));

                WebPartItem ci = new WebPartItem(
                    Clone,
                    Resource.GetString("Clone"),
                    Resource.GetString("CloneListsTitle"),
                    Image.CloneIcon,
                    Image.CloneDisabledIcon,
                    modifiable && enable);

                items.Add(ci);


                WebPartItem enab = new WebPartItem(
                    Enable,
                    Resource.GetString("Enable"),
                    Resource.GetString("EnableListsTitle"),
                    Image.ListIcon,
                    Image.ListDisabledIcon,
                    modifiable && enable);

                items.Add(enab);

                // Disable uses the disabled-list icon for both its enabled and its disabled state.
                WebPartItem dis = new WebPartItem(
                    Disable,
                    Resource.GetString("Disable"),
                    Resource.GetString("DisableListsTitle"),
                    Image.ListDisabledIcon,
                    Image.ListDisabledIcon,
                    modifiable && enable);

                items.Add(dis);

                return items;
            }
        }

        /// <summary>
        /// Save goes to SaveButton_Click and Cancel to the base page's _btCancel_Click. A selected
        /// type of "blacklists", in any letter case, gives Blacklists; any other value, null
        /// included, gives Receivers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            _sb.CancelButton.Click += new EventHandler(_btCancel_Click);

            // Lists type
            this._listType = (string.Compare(
                ProjectItemManager.SelectedType,
                "blacklists",
                true) == 0
                    ? ListType.Blacklists
                    : ListType.Receivers);
        }

        /// <summary>
        /// On postback the page is only data bound and the method returns, so the check for a
        /// return from the wizard runs only on non-postback requests.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IsPostBack)
            {
                DataBind();
                return;
            }

            // Come back from wizard.
            if (MailingListsDirty && CurrentContainer != null && CurrentContainer.IsFinished)
            {
                // Add new list
                if (ProjectLists.ListType == ListType.Receivers)
                    CurrentReceiversLists.Add(CurrentContainer.GetList(TypeList) as ReceiversList);
                else
                    CurrentBlackLists.Add(CurrentContainer.GetList(TypeList) as BlackList);

                // Resetting IsFinished keeps a later reload from adding the same list a second
                // time.
                CurrentContainer.IsFinished = false;

                MailingListsDirty = true;
            }
        }

        /// <summary>
        /// Adds client behavior: a confirm on Save when deleted lists own rules, and a selection
        /// check on the four toolbar items that act on checked lists.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            if (ListsWithRules.Count > 0)
            {
                // A single name uses ListDeleteRuleFmt with that name; two or more use
                // ListsDeleteRuleFmt with the quoted, comma-separated names.
                string message = (ListsWithRules.Count == 1
                    ? string.Format(Resource.GetString("ListDeleteRuleFmt"), ListsWithRules[0])
                    : string.Format(Resource.GetString("ListsDeleteRuleFmt"), GetListsWithRulesString()));

                string jsBlock = string.Format(
                    @"var result = confirm('{0}');",
                    Javascript.QuoteJScriptString(message, false));

                // The Save onclick asks the confirm and stores the answer in hfRules before the
                // postback, e.g. pressing OK stores true, which DeleteRules then accepts.
                Javascript.AppendToAttribute(
                    _sb.SaveButton,
                    "onclick",
                    string.Format(
                        "{0}document.getElementById('{1}').value = result;",
                        jsBlock,
                        hfRules.ClientID));
            }

            // Set behavior for button: Delete
            WebPartItem deleteWpi = _wpLists.Items[Delete];            
            // Doubled braces are string.Format escapes for literal JavaScript braces. The item's
            // default client event runs only when at least one checkbox tied to _chkAll is
            // selected; otherwise an alert shows the message with its quotes escaped.
            deleteWpi.ClientEvent = string.Format(
                @"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
                _chkAll.ClientID,
                StringUtility.Escape(Resource.GetString("MsgNoListSelected"), "'"),
                _wpLists.GetDefaultClientEvent(deleteWpi));

            // Set behavior for button: Clone
            WebPartItem cloneWpi = _wpLists.Items[Clone];
            cloneWpi.ClientEvent = string.Format(
                @"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
                _chkAll.ClientID,
                StringUtility.Escape(Resource.GetString("MsgNoListSelected"), "'"),
                _wpLists.GetDefaultClientEvent(cloneWpi));

            // Set behavior for button: Enable
            WebPartItem enableWpi = _wpLists.Items[Enable];
            enableWpi.ClientEvent = string.Format(
                @"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
                _chkAll.ClientID,
                StringUtility.Escape(Resource.GetString("MsgNoListSelected"), "'"),
                _wpLists.GetDefaultClientEvent(enableWpi));

            // Set behavior for button: Disable
            WebPartItem disableWpi = _wpLists.Items[Disable];
            disableWpi.ClientEvent = string.Format(
                @"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
                _chkAll.ClientID,
                StringUtility.Escape(Resource.GetString("MsgNoListSelected"), "'"),
                _wpLists.GetDefaultClientEvent(disableWpi)); 
            
            _chkAll.Focus();
        }
        
        /// <summary>
        /// Joins the names as quoted, comma-separated text, e.g. A and B give 'A', 'B'.
        /// </summary>
        private string GetListsWithRulesString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string l in ListsWithRules)
            {
                if (sb.Length > 0)
                    sb.Append(", ");

                sb.AppendFormat("'{0}'", l);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Decides whether a row's edit and view links are live. It returns false while changes are
        /// unsaved and true for an item that is not a List. Otherwise it returns true only when a
        /// list of that name exists in the project's saved lists of the current type.
        /// </summary>
        protected bool GetListEnabled(object o)
        {
            if (MailingListsDirty)
                return false;

            List l = (o as List);
            if (l == null)
                return true;

            if (ProjectLists.ListType == ListType.Receivers)
                return ProjectLists.ReceiversLists[l.Name] != null;
            else
                return ProjectLists.BlackLists[l.Name] != null;
        }

        protected string GetEditIcon(object o)
        {
            if (!GetListEnabled(o))
                return Image.EditDisabledIcon;
            else
                return Image.EditIcon;
        }

        protected string GetEditUrl(object sender)
        {
            RepeaterItem ri = (sender as RepeaterItem);
            List l = (ri.DataItem as List);
            if (l == null)
                return null;

            // The URL is built by the project item child at the row's index, which relies on the
            // children being in the same order as the repeater rows.
            if (GetListEnabled(l))
                return ProjectListsItem.Children[ri.ItemIndex].BuildUrl("listproperties.aspx", "tab", "prop");
            else
                return null;
        }

        protected string GetListUrl(object sender)
        {
            RepeaterItem ri = (sender as RepeaterItem);
            List l = (ri.DataItem as List);
            if (l == null)
                return null;

            if (GetListEnabled(l))
                return ProjectListsItem.Children[ri.ItemIndex].BuildUrl("list.aspx", "tab", "disp");
            else
                return null;
        }

        protected string GetListSource(object sender)
        {
            RepeaterItem ri = (sender as RepeaterItem);
            List l = (ri.DataItem as List);
            if (l == null)
                return null;

            // Falls back to the NotAvailable text when the list reports no source for this
            // mailing.
            string str = l.GetSource(Mailing);
            if (string.IsNullOrEmpty(str))
                str = Resource.GetString("NotAvailable");

            return str;
        }

        protected void SetDirtyFlag()
        {
            // An already-set flag is left alone, so MailingListsDirty is written only on the first
            // change.
            if (!MailingListsDirty)            
                MailingListsDirty = true;
        }
        
        #endregion Methods
    }
}
