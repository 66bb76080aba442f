/*
 * Confirmation step of the duplicate check. For each group in Duplicates it builds a table of the
 * duplicate records, then on save applies the chosen VerifyAction. The tables are built in
 * CreateChildControls on every request and kept in _oTables by group key, so the save handler can
 * read the posted radio buttons and data controls. Delete removes each group's checked record from
 * Positions and deletes every position left there. UpdateField writes one value into one field at
 * each position. Manual writes back each row's editable cells. COM failures are logged per record
 * in Errors, and the page then moves on to listcheckduplcongrats.aspx.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Net.Mail;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Runtime.InteropServices;
using System.ComponentModel;
using welnoRen.Model;
using ActivePlus;
using ActivePlus.Web.Controls;
using welnoRen.UI.Web.Controls;
using Ajax;
using HtmlEncoder = welnoRen.UI.Web.Controls.HtmlEncoder;
using RadioButton = System.Web.UI.WebControls.RadioButton;

namespace welnoRen.UI.Web
{
    public partial class listcheckduplconfirm : ListCheckDuplBase
    {
        protected PlaceHolder _oContainer;
        protected PreviousButton _btPrevious;
        protected SaveButton _btSave;
        protected CancelButton _btCancel;

        #region Fields
        //
        // Constants
        //
        private const string
            RadioButtonID = "rb";
        private const string
            RowID = "row";
        //
        // Members
        //
        Dictionary<string, Table>
            _oTables;
        #endregion

        #region Events
        //
        // Methods
        //
        protected void Page_Load(object sender, EventArgs e)
        {
            // On the first request, an empty Positions list skips straight to the result page.
            if (!IsPostBack && this.Positions.Count == 0)
            {
                KeepAndRedirect(this.ProjectList.BuildUrl("listcheckduplcongrats.aspx"));
            }
        }      
        protected void _btPrevious_Click(object sender, EventArgs e)
        {
        	KeepAndRedirect(this.ProjectList.BuildUrl("listcheckdupl.aspx"));
        }	
        protected void _btSave_Click(object sender, EventArgs e)
        {
            if (VerifyAction.Delete == this._verifyAction)
            {
                foreach (KeyValuePair<string, Table> kvp in _oTables)
                {
                    Table table = kvp.Value;
                    // Radio IDs have the form rb_<position>; e.g. rb_17 gives position 17.
                    string sIDPrefix = string.Format("{0}_", RadioButtonID);
                    foreach (TableRow tableRow in table.Rows)
                    {
                        // The header row's first cell holds no radio button, so only value rows
                        // produce a position.
                        if (tableRow.Cells.Count == 0) 
                            continue;
                        foreach (WebControl control in tableRow.Cells[0].Controls)
                        {
                            RadioButton rb = control as RadioButton;
                            if (null == rb || !rb.Checked || !rb.ID.StartsWith(sIDPrefix))
                                continue;
                            int nPosition = Int32.Parse(rb.ID.Substring(sIDPrefix.Length));
                            // Removing the checked position spares that record from the deletion
                            // loop below.
                            this.Positions.Remove(nPosition);
                        }
                    }
                }
                foreach (int position in this.Positions)
                {
                    try
                    {
                        // Each record is selected by setting Position before Delete. A
                        // COMException logs that position, and the loop goes on to the next one.
                        this.List.Position = position; 
                        this.List.Delete();
                    }
                    catch (COMException ex)
                    {
                        this.Errors.Add(new ListExceptionLogLine(ex, position, ex.Message));
                    }
                }
                // The recordset is refreshed after the deletions so later pages see the changed
                // list.
                this._recordset = this.Mailing.ListManager.RefreshList(this.ProjectList.MailingList);
            }
            else if (VerifyAction.UpdateField == this._verifyAction)
            {
                // The field is looked up once by name and its value reassigned at each position
                // before Update.
                Field field = this.List.Fields[this._updateField];
                foreach (int position in this.Positions)
                {
                    try
                    {
                        this.List.Position = position;
                        field.Value = this._updateFieldValue;
                        this.List.Update();
                    }
                    catch (COMException ex)
                    {
                        this.Errors.Add(new ListExceptionLogLine(ex, position, ex.Message));
                    }
                }
            }
            else if (VerifyAction.Manual == this._verifyAction)
            {
                foreach (KeyValuePair<string, Table> kvp in _oTables)
                {
                    Table table = kvp.Value;
                    // Row IDs have the form row_<position>, so the header row, which has no ID, is
                    // skipped.
                    string sIDPrefix = string.Format("{0}_", RowID);
                    foreach (TableRow tableRow in table.Rows)
                    {
                        if (0 == tableRow.Cells.Count)
                            continue;
                        if (string.IsNullOrEmpty(tableRow.ID) || !tableRow.ID.StartsWith(sIDPrefix))
                            continue;
                        int nPosition = Int32.Parse(tableRow.ID.Substring(sIDPrefix.Length));
                        try
                        {
                            List.Position = nPosition;
                            // The cell index is used as the field index. In Manual mode GetTable
                            // adds no radio column, so cell n holds field n.
                            for(int nIndex = 0; nIndex <tableRow.Cells.Count; nIndex++)
                            {
                                foreach (DataControl dataControl in tableRow.Cells[nIndex].Controls)
                                {
                                    // Read-only controls are skipped; GetTypedFieldValue converts
                                    // the posted value to the field's type.
                                    if (!dataControl.ReadOnly)
                                    {
                                        this.List.Fields[nIndex].Value = DataControl.GetTypedFieldValue(dataControl.DataSource, dataControl.Value);
                                    }
                                }
                            }
                            List.Update();
                        }
                        catch (COMException ex)
                        {
                            this.Errors.Add(new ListExceptionLogLine(ex, nPosition, ex.Message));
                        }
                    }
                }
            }
            KeepAndRedirect(this.ProjectList.BuildUrl("listcheckduplcongrats.aspx"));
        }
        protected void _btCancel_Click(object sender, EventArgs e)
        {
            this.RedirectOnCancel();
        }
        /// <summary>
        /// Building the tables here on every request recreates the dynamic controls with the same
        /// IDs, so their posted values can be read on postback.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            this.CreateTables();
        }
        public override void DataBind()
        {
            base.DataBind();
            // The check runs after base.DataBind; without a checked field the page leaves through
            // RedirectOnCancel.
            if (this._checkedField == null)
            {
                this.RedirectOnCancel();
            }
            return;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The chosen format string receives the save button's caption, read through a LinkButton
        /// cast.
        /// </summary>
        protected string GetHeaderString()
        {
            return string.Format(
                welnoRen.Resources.Resource.GetString(
                    (  VerifyAction.Delete == this._verifyAction )
                    ?
                        "LstCheckDuplConfirmDeletionHdrFmt"
                    :
                        "LstCheckDuplConfirmUpdateHdrFmt"
                ),
                ((LinkButton)this._btSave).Text);
        }
        /// <summary>
        /// Each group appears as its HTML-encoded key, a line break, its table and another line
        /// break.
        /// </summary>
        void CreateTables()
        {
            this._oTables = new Dictionary<string, Table>();
            foreach (KeyValuePair<string, List<int>> kvp in Duplicates)
            {
                _oContainer.Controls.Add(new HtmlEncoder(kvp.Key, true));
                _oContainer.Controls.Add(new HtmlWhitespace(WhitespaceType.LineBreak));
                Table t = this.GetTable(kvp);
                this._oTables.Add(kvp.Key, t);
                _oContainer.Controls.Add(t);
                _oContainer.Controls.Add(new HtmlWhitespace(WhitespaceType.LineBreak));
            }
        }
        Table GetTable(KeyValuePair<string, List<int>> duplicate)
        {
            string sFieldName = duplicate.Key;
            // This keeps only positions that have a record; e.g. positions 3, 8 and 12 with no
            // record at 8 give two rows, for 3 and 12.
            List<int> duplPositions = duplicate.Value.FindAll(p => null != this.List.GetRecord(p));
            Table t = new Table();
            t.CssClass = "rpt";
            t.CellSpacing = 0;
            DataTable dt = this.GetDataTable(duplPositions);
            TableRow headerRow = new TableRow();
            //
            // Create Header Row
            //
            for (int nHeaderMemberIndex = 0; nHeaderMemberIndex < dt.Columns.Count; nHeaderMemberIndex++)
            {
                // In Delete mode an empty header cell goes before the first column, above the
                // radio-button column, so header and value rows have the same number of cells.
                if (nHeaderMemberIndex == 0 && VerifyAction.Delete == this._verifyAction)
                {
                    headerRow.Cells.Add(
                        new TableHeaderCell()
                    );
                }
                DataColumn hm = dt.Columns[nHeaderMemberIndex];
                TableHeaderCell th = new TableHeaderCell();
                th.Text = HttpUtility.HtmlEncode(hm.ColumnName);
                headerRow.Cells.Add(th);
            }
            t.Rows.Add(headerRow);
            //
            // Create Value Rows
            //
            for (int nRowIndex = 0; nRowIndex < dt.Rows.Count; nRowIndex++)
            {
                DataRow r = dt.Rows[nRowIndex];
                TableRow vr = new TableRow();
                {
                	// Uses duplPositions[nRowIndex]; duplPositions holds only positions that have a
                	// record, so it lines up with the rows GetDataTable returns.
                	vr.ID = string.Format("{0}_{1}", RowID, duplPositions[nRowIndex]);
                	// Even row indexes get rptitem and odd ones get rptaltitem.
                	vr.CssClass = ((nRowIndex % 2 == 0) ? "rptitem" : "rptaltitem");
                    //
                    // Create Value Row members
                    // 
                    for (int nRowMemberIndex = 0; nRowMemberIndex < dt.Columns.Count; nRowMemberIndex++)
                    {
                        if (nRowMemberIndex == 0 && VerifyAction.Delete == this._verifyAction)
                        {
                            TableCell tdValue = new TableCell();
                            RadioButton rb = new RadioButton();
                            rb.ID = string.Format("{0}_{1}", RadioButtonID, duplPositions[nRowIndex]);
                            rb.GroupName = sFieldName;
                            // The first record of each group is preselected, and the group key as
                            // GroupName makes the radios within one table exclusive.
                            if (nRowIndex == 0)
                            {
                                rb.Checked = true;
                            }
                            tdValue.Controls.Add(rb);
                            vr.Cells.Add(tdValue);
                        }
                        DataControl dataControl = new DataControl();
                        dataControl.MailingList = this.ProjectList.MailingList;
                        // DataTable columns are matched to Fields by index, so GetEmptyDataTable's
                        // column order must match Fields.
                        Field field = this.Fields[nRowMemberIndex];
                        dataControl.DataSource = field;
                        // Values can be edited only in Manual mode, and only for fields that are
                        // not read-only.
                        dataControl.ReadOnly = field.ReadOnly || !(VerifyAction.Manual == this._verifyAction);
                        dataControl.DataSourceValue = r.ItemArray[nRowMemberIndex];
                        {
                            TableCell tdValue = new TableCell();
                            tdValue.Controls.Add(dataControl);
                            // In UpdateField mode the cell of the field being updated also shows a
                            // preview of the new value.
                            if (VerifyAction.UpdateField == this._verifyAction && field.Name == this._updateField)
                            {
                            	HtmlSpan span = new HtmlSpan();
                            	span.Attributes["class"] = "valueFieldPreview";
                                HtmlEncoder msg = new HtmlEncoder() { 
                                    Text = string.Format(welnoRen.Resources.Resource.GetString("LstCheckDuplConfirmUpdFieldFmt"), this._updateFieldValue)
                                };
                                span.Controls.Add(new HtmlWhitespace());
                                span.Controls.Add(msg);
                                tdValue.Controls.Add(span);
                            }
                            vr.Cells.Add(tdValue);
                        }
                    }
                    t.Rows.Add(vr);
                }
            }
            return t;
        }
        /// <summary>
        /// Copies each existing record into a new row with the list's empty-table schema. A null
        /// record is skipped, so the row count can be lower than the number of positions.
        /// </summary>
        DataTable GetDataTable(IEnumerable<int> positions)
        {
            DataTable dt = this.List.GetEmptyDataTable();
            foreach (int oPosition in positions)
            {
                DataRow r = 
                    this.List.GetRecord(oPosition);
                if (null != r)
                {
                    DataRow nr = dt.NewRow();
                    nr.ItemArray = r.ItemArray;
                    dt.Rows.Add(nr);
                }
            }
            return dt;
        }

        #endregion Helpers
    }
}
