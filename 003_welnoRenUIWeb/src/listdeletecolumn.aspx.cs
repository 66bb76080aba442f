/*
 * Lets the user pick one column of the project's mailing list by radio button and deletes it
 * through the list's ColumnFactory. Before rendering it finds the fields used by message rules. If
 * there are any, it emits them as arrRules with a script, so Save asks for confirmation when such
 * a field is chosen and stores the answer in hfField. The save handler reads the chosen field from
 * the posted radio group, deletes the column, passes whether rules go too as read from hfField,
 * and returns to list.aspx. A ColumnBindingException becomes an error message pointing at the list
 * properties page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using welnoRen.Model.Exceptions;

namespace welnoRen.UI.Web
{
	public partial class listdeletecolumn : ProjectPageBase
	{
		protected HiddenField hfField;
		protected SaveBar _sb;

		public listdeletecolumn()
		{
		}
		#region Rpt Eventhandler
		protected Repeater _rptFields;
		#endregion

		#region Events
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			_rptFields.Focus();

            // create a list of fields as a jscript array
            StringBuilder oBuilder = new StringBuilder();
            foreach (Field field in this.List.Fields)
            {
                // Only fields that at least one message rule uses go into the client array.
                if (0 < this.ProjectList.MailingList.GetUnderlyingMessageRules(this.Mailing, field.Name).Count)
                {
                    if (oBuilder.Length > 0)
                    {
                        oBuilder.Append(',');
                    }
                    // Each name is quoted for JavaScript and single-quoted, with commas only
                    // between items.
                    oBuilder.Append(string.Format("'{0}'", ActivePlus.Web.Javascript.QuoteJScriptString(field.Name, false)));
                }
            }
            if (oBuilder.Length > 0)
            {
                this.ClientScript.RegisterArrayDeclaration("arrRules", oBuilder.ToString());
                this.ClientScript.RegisterClientScriptBlock(typeof(listdeletecolumn), "selectFieldInRules",
                    ActivePlus.Web.Javascript.EmbedInPage(
@"function selectFieldInRules() {
	var fields = document.getElementsByName(""field"");
	for (var i = 0; i < fields.length; i++) {
		if (fields[i].checked) {
			var checkedField = fields[i].value;
			for (var j = 0; j < arrRules.length; j++) {
				if (checkedField == arrRules[j])
					return checkedField;
			}
		}
	}
	return null;
}"));
                // When a rule field is chosen, hfField receives confirm's "true" or "false";
                // otherwise the script leaves it unchanged.
                this._sb.SaveButton.OnClientClick =
                    string.Format("var result = selectFieldInRules(); if (result != null) document.getElementById('{0}').value = confirm('{1}');",
                    this.hfField.ClientID,
                    ActivePlus.Web.Javascript.QuoteJScriptString(welnoRen.Resources.Resource.GetString("ColumnDeleteRule"), false));
            }


			// The recordset that List opened is closed at the end of PreRender; _oList is passed
			// by reference.
			this.Mailing.ListManager.CloseList(ref this._oList);
		}
		protected void Page_Init(object sender, EventArgs e)
		{
			// Handlers are attached in Page_Init, before postback events are raised.
			this._sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			this._sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}
        #endregion
        #region Helpers
        protected string GetRadio(object o)
        {
            RepeaterItem oRepeaterItem = o as RepeaterItem;
            if (null == oRepeaterItem)
                return null;
            string sFieldName = ((Field) oRepeaterItem.DataItem).Name;
            if (string.IsNullOrEmpty(sFieldName))
            {
                return null;
            }
            // The radio is written as raw HTML so that every row shares the name "field", which
            // SaveButton_Click reads from Request.Form. The first row is checked, and the name is
            // attribute-encoded.
            return string.Format("<input type=\"radio\" name=\"{0}\" value=\"{1}\" {2}/>", GroupName, HttpUtility.HtmlAttributeEncode(sFieldName), (oRepeaterItem.ItemIndex == 0) ? "checked=\"true\" " : null);
        }
        Recordset _oList = null;
		protected Recordset List
		{
			get
			{
				// The recordset is opened once and cached. On a failure _oList stays null.
				if (null == this._oList)
				{
					try
					{
					    this._oList = this.Mailing.ListManager.GetMilList(this.ProjectList.MailingList);
					}
					catch (System.Threading.ThreadAbortException) {}
					catch (Exception ex)
					{
						Common.RedirectError(ex);
					}
				}
				return _oList;
			}
		}
        protected bool DeleteRules
        {
            get
            {
                object oDeleteRules = this.ViewState["DeleteRules"];
                if (null == oDeleteRules)
                    return false;
                return (bool)oDeleteRules;
            }
        }
        #endregion
        #region GroupName
        const string GroupName = "field";
        #endregion
        #region Event Handling
        private void SaveButton_Click(object sender, EventArgs e)
        {
            string sField = null;
            // ThreadAbortException is rethrown so the abort from Redirect is not reported as an
            // error.
            try
            {
                // The posted value of the "field" radio group is the chosen field name; when it is
                // empty nothing is deleted, but the page still redirects.
                sField = Request.Form.Get(listdeletecolumn.GroupName);
                if (!string.IsNullOrEmpty(sField))
                {
                    bool deleteRules;
                    // A missing or unparsable hfField value means the rules are not deleted.
                    if (!bool.TryParse(this.hfField.Value, out deleteRules))
                        deleteRules = false;
                    this.Mailing.ForceReload();
                    ColumnFactory columnFactory = this.List.GetColumnFactory(this.ProjectList.MailingList);
                    columnFactory.DeleteColumn(sField, deleteRules);
                }
                Redirect();
            }
            catch (System.Threading.ThreadAbortException) { throw; }
            catch (ColumnBindingException ex)
            {
                // The message format gets the field name and the URL of the list properties page
                // with tab=prop.
                Common.RedirectError(
                    new Exception(
                        string.Format(
                            welnoRen.Resources.Resource.GetString("ErrCannotDeleteBoundColumn"), 
                            sField, 
                            this.ProjectList.BuildUrl("listproperties.aspx", false, "tab", "prop")), 
                        ex),
                    false, 
                    false
                );
            }
            catch (Exception ex)
            {
                Common.RedirectError(ex);
            }
        }
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Redirect();
        }
        private void Redirect()
        {
            Response.Redirect(this.ProjectList.BuildUrl("list.aspx"));
        }
        #endregion
	}
}
