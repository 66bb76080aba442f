/*
 * Edits the statistics and tracking settings of the current mailing: whether statistics are
 * recorded, the tracking mode, anonymous tracking, and which list columns are logged. During
 * DataBind, rptColumns_ItemDataBound appends column names and checkbox client IDs to three
 * StringBuilders, which DataBind then emits as JavaScript arrays along with a startup script. For
 * that reason the builders must be created before base.DataBind runs. The tab strip publishes its
 * own array at its pre-render. Saving copies the control values onto Mailing.Statistics and its
 * Tracking object, saves the mailing and reloads the page.
 */
#region Using directives

using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using welnoRen.Model;
using welnoRen.Model.Tracking;
using ActivePlus.Web;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using System.Web.UI;
using System.Web.UI.WebControls;
using ActivePlus.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.Security;

#endregion Using directives

namespace welnoRen.UI.Web
{
    public class messagestatistics : ProjectPageBase
    {
        #region Constants

        /// <summary>
        /// These strings become global JavaScript array names through RegisterArrayDeclaration, so
        /// client script that refers to the arrays must use exactly the same names.
        /// </summary>
        protected const string MandatoryFieldsArrayName = "mandatory_fields_array";
        protected const string FieldsArrayName = "fields_array";
        protected const string ChkArrayName = "checkboxes_array";
        protected const string TabArrayName = "tabs_array";
        
        #endregion Constants

        /// <summary>
        /// Cached column set of the receiver list, filled lazily by Fields.
        /// </summary>
        welnoRen.Model.FieldCollection fields;
        /// <summary>
        /// Each builder collects comma-terminated JavaScript literals, one per repeater item; they
        /// are meaningful only while DataBind is running.
        /// </summary>
        StringBuilder sbMandatoryFields;
        StringBuilder sbFields;
        StringBuilder sbChk;
        /// <summary>
        /// Cache for ReceiverList; it stays null when no enabled list exists, so the search is
        /// repeated on every access in that case.
        /// </summary>
        welnoRen.Model.List receiverList;
        
        #region Controls -----

        #region Controls generated -----
        protected Header Header1;
        protected Container Container1;
        protected ActivePlus.Web.Controls.ImageCheckBox chkRecordStatistics;
        protected welnoRen.UI.Web.Controls.TabItemsUl _ulFieldTabs;
        protected Repeater _rptLists;
        protected welnoRen.UI.Web.Controls.TextBox txtFields;
        protected Header Header2;
        protected DropDownList ddlTrackingModes;
        protected ActivePlus.Web.Controls.ImageCheckBox chkAnonymous;
        protected SaveBar _sb;
        #endregion Controls generated -----

        #endregion Controls -----

        #region Properties
        protected MessagesStatistics Statistics
        {
            get { return Mailing.Statistics; }
        }

        protected welnoRen.Model.Tracking.Tracking Tracking
        {
            get
            {
                return Statistics.Tracking;
            }
        }

        protected welnoRen.Model.List ReceiverList
        {
            get
            {
                if (receiverList == null)
                {
                    if (Mailing.Receivers.Count > 0)
                    {
                        // Takes the first list whose Enabled is set, in Receivers order; later
                        // enabled lists are ignored.
                        foreach (welnoRen.Model.ReceiversList l in Mailing.Receivers)
                        {
                            if (l.Enabled)
                            {
                                // use first enabled list
                                receiverList = l;
                                break;
                            }
                        }
                    }   
                }
                return receiverList;
            }
        }

        protected welnoRen.Model.FieldCollection Fields
        {
            get
            {
                if (fields == null)
                {
                    try
                    {
                        // Note: MilList not available when mailing was just created                  
                        if (Mailing.Receivers.Count > 0)
                        {
                            // The record set is loaded only to read its Fields; ReceiverList is
                            // passed as found, which is null when no list is enabled.
                            Recordset rst = Mailing.ListManager.GetMilList(ReceiverList);
                            fields = rst.Fields;
                        }
                        else
                        {
                            // A zero-capacity collection stands for "no columns" when the mailing
                            // has no receivers, and it is cached like a loaded one.
                            fields = new FieldCollection(0);
                        }
                    }
                    catch (Exception)
                    {
                        // On failure an empty collection is returned but not stored in fields, so
                        // the next access tries the load again.
                        return new FieldCollection(0);
                    }
                }
                return this.fields;
            }
        }

        protected static string EnableTrackingClickFunction
        {
            get
            {
                // Client handler text that calls toggleEnableTracking and then updateUi in the
                // browser, in that order.
                return "toggleEnableTracking();updateUi();";
            }
        }

        protected static TabItemList InnerTabs
        {
            get
            {
                // Builds a new two-tab list on every access. Tab "standard" is selected and links
                // to toggle(0); tab "advanced" links to toggle(1).
                TabItemList tabs = new TabItemList();
                TabItem standardTab = new TabItem("standard", Resource.GetString("ProjectTrackingFieldsStandardCaption"), "javascript:toggle(0);", ProjectItemManager.Current.Selected);
                tabs.Add(standardTab);
                standardTab.Selected = true;
                TabItem advancedTab = new TabItem("advanced", Resource.GetString("ProjectTrackingFieldsAdvancedCaption"), "javascript:toggle(1);", ProjectItemManager.Current.Selected);
                tabs.Add(advancedTab);

                return tabs;
            }
        }

        protected bool IsTrackingConfigurable
        {
            get
            {
                // The settings are shown when statistics recording is already on or when the
                // mailing has at least one receiver list. When this is false, both DataBind and
                // Page_PreRender skip their client setup.
                return Mailing.Statistics.RecordMessagesStatistics || (Mailing.Receivers.Count > 0);
            }
        }

        protected static ListItemCollection TrackingModes
        {
            get
            {
                // Each item's value is the enum name produced by ToString, which SaveButton_Click
                // turns back into a TrackingMode with Enum.Parse.
                ListItemCollection modes = new ListItemCollection();
                modes.Add(new ListItem(Resource.GetString("TrackingModeOpenClick"), TrackingMode.OpenClick.ToString()));
                modes.Add(new ListItem(Resource.GetString("TrackingModeOpen"), TrackingMode.Opens.ToString()));
                modes.Add(new ListItem(Resource.GetString("TrackingModeClick"), TrackingMode.Clicks.ToString()));
                modes.Add(new ListItem(Resource.GetString("TrackingModeDisabled"), TrackingMode.Disabled.ToString()));
                return modes;
            }
        }

        protected string TrackingModeValue
        {
            get
            {
                TrackingMode mode = Tracking.Mode;
                // Any mode at or below zero, or at or above Disabled, is shown as Disabled.
                // Otherwise the CookieTicket bit is cleared so the value can match a drop-down
                // entry; e.g. a stored Opens with CookieTicket set shows as Opens, provided the
                // combined value is still below Disabled.
                if (mode <= 0 || mode >= TrackingMode.Disabled)
                {
                    mode = TrackingMode.Disabled;
                }
                else
                {
                    // remove CookieTicket 
                    mode &= (~TrackingMode.CookieTicket);
                }
                return mode.ToString();
            }
        }

        #endregion Properties


        #region Data Binding

        public override void DataBind()
        {
            // The builders must exist before base.DataBind, which raises rptColumns_ItemDataBound
            // for each column and appends to them.
            sbMandatoryFields = new StringBuilder();
            sbFields = new StringBuilder();
            sbChk = new StringBuilder();

            base.DataBind();

            if (IsTrackingConfigurable)
            {
                // Trim(',') removes the trailing comma left by the last appended entry; with no
                // columns, an empty string is passed as the array content.
                Page.ClientScript.RegisterArrayDeclaration(MandatoryFieldsArrayName, sbMandatoryFields.ToString().Trim(','));   
                Page.ClientScript.RegisterArrayDeclaration(FieldsArrayName, sbFields.ToString().Trim(','));      
                Page.ClientScript.RegisterArrayDeclaration(ChkArrayName, sbChk.ToString().Trim(','));      

                // The startup script is registered only once per page even if DataBind runs again;
                // on load it calls toggleEnableTracking, setCheckBoxes and updateUi in that order.
                if (!Page.ClientScript.IsStartupScriptRegistered(typeof(messagestatistics), "onLoad"))
                {
                    Page.ClientScript.RegisterStartupScript(typeof(messagestatistics), "onLoad", Common.JavascriptEmbed("toggleEnableTracking();\r\nsetCheckBoxes();\r\nupdateUi();"));
                }
            }
        }

        #endregion Data Binding

        #region WebForm Methods

        protected void Page_Init(object sender, EventArgs e)
        {
            // initialize bangle events
            _sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            _sb.CancelButton.Click += new EventHandler(CancelButton_Click);
        }

        protected void Page_PreRender(object sender, System.EventArgs e)
        {
            // if no lists and no props
            // don't show an empty bangle
            if (IsTrackingConfigurable)
            {
                // intialize bangle control
                _sb.RegisterControl(chkRecordStatistics);             
                _sb.RegisterControl(txtFields);
                _sb.RegisterControl(this.ddlTrackingModes);
                _sb.RegisterControl(chkAnonymous);

                chkRecordStatistics.Focus();
            }
            
        }

        #endregion WebForm Methods

        #region Event Handlers

        private void SaveButton_Click(object sender, EventArgs e)
        {

            try
            {
                // set values to DB
                MessagesStatistics oRcp = Statistics;

                welnoRen.Model.Tracking.Tracking oTracking = Tracking;

                // All four settings are written onto the in-memory Statistics and Tracking objects
                // first, then stored together by one Mailing.Save.
                oRcp.RecordMessagesStatistics = chkRecordStatistics.Checked;

                // The selected value is an enum name taken from TrackingModes, so Enum.Parse maps
                // it straight back to the matching TrackingMode.
                TrackingMode mode = (TrackingMode)System.Enum.Parse(typeof(TrackingMode), this.ddlTrackingModes.SelectedValue);
                oTracking.Mode = mode;

                oTracking.Anonymous = chkAnonymous.Checked;

                // The column choice arrives as the text of txtFields, which SetFromString parses
                // into ListsColumns.
                oRcp.ListsColumns.SetFromString(txtFields.Text);

                Mailing.Save();

                // The ThreadAbortException catch below keeps a request-ending reload from being
                // routed to the error page; every other exception goes to RedirectError.
                Common.ReloadPage();
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }

        }

        private static void CancelButton_Click(object sender, EventArgs e)
        {
            Common.ReloadPage();
        }

        #endregion Event Handlers

        #region Fields, Columns

        protected void rptColumns_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            ListItemType lit = e.Item.ItemType;
            // Header, footer and separator rows have no data item, so only item and alternating
            // rows are handled.
            if (lit == System.Web.UI.WebControls.ListItemType.Item
                || lit == System.Web.UI.WebControls.ListItemType.AlternatingItem)
            {
                welnoRen.Model.ColumnSelection c = (welnoRen.Model.ColumnSelection)e.Item.DataItem;

                string columnName = c.Column.Name;

                // A row without a control named chk is skipped and adds nothing to any array.
                using (ActivePlus.Web.Controls.ImageCheckBox chk = e.Item.FindControl("chk") as ActivePlus.Web.Controls.ImageCheckBox)
                {
                    if (chk != null)
                    {
                        // Mandatory columns get a caption suffix, go into the mandatory array, and
                        // receive no onclick and no save-bar registration. Every column is added
                        // to the checkbox and field arrays in the same order, so index i matches
                        // across those two.
                        if (c.Mandatory)
                        {
                            chk.Text = string.Format("{0} {1}", columnName, Resource.GetString("ProjectTrackingFieldsMandatoryCaption"));
                            // The name is passed through StringUtility.Escape for the single-quote
                            // character before being wrapped in single quotes as a JavaScript
                            // literal.
                            sbMandatoryFields.AppendFormat("'{0}',", ActivePlus.Text.StringUtility.Escape(columnName, "'"));
                        }
                        else
                        {
                            // otherwise add events and check for defaults
                            ActivePlus.Web.Javascript.AppendToAttribute(chk, "onclick", "setSisterCheckBoxes(this);setTextBox();");
                            _sb.RegisterControl(chk);
                            chk.Text = columnName;
                        }
                        // ClientID is used because controls inside the repeater get
                        // container-prefixed client IDs, so each row's chk has a distinct ID.
                        sbChk.AppendFormat("document.getElementById('{0}'),", chk.ClientID);
                        sbFields.AppendFormat("'{0}',", ActivePlus.Text.StringUtility.Escape(columnName, "'"));
                    }
                }
            }
        }
        #endregion Fields

        #region Tabs

        protected void _ulFieldTabs_PreRender(Object sender, EventArgs e)
        {
            StringBuilder sbTabs = new StringBuilder();
            // Each child of the tab list adds one getElementById reference, in child order, to the
            // tabs array.
            foreach (HtmlContainerControl c in _ulFieldTabs.Controls)
            {
                sbTabs.AppendFormat("document.getElementById('{0}'),", c.ClientID);
            }
            Page.ClientScript.RegisterArrayDeclaration(TabArrayName, sbTabs.ToString().Trim(','));
        }
        #endregion Tabs
    }

}
