/*
 * Serves the page that lists a mailing's incoming-mail rules and lets the user reorder, add, edit,
 * clone, delete, test and save them. The rule list, the selected rule and the dirty flag are held
 * in base-class properties (CurrentIncomingRules, CurrentRule, CurrentRuleIndex, IncomingDirty)
 * and carried between pages by the KeepIncomingAndRedirect and KeepRuleAndRedirect calls. OnLoad
 * wires the handlers and rebinds on postback, the toolbar and move-link clicks then change the
 * list and redirect back here, and OnPreRender adds client-side checks. Edits reach the mailing
 * only when Save copies the list into its message processor.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using System.Xml.Xsl;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using ActivePlus.Text;
using ActivePlus.Utility;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	public partial class incomingprocess : Controls.IncomingBase
	{
		protected Controls.WebPart _wpRules;
		protected ImageRadioButton _rbReceiveMail;
		protected ImageRadioButton _rbRules;
		protected HtmlGenericControl _divContainer;
		protected Repeater _rptRules;
		protected SaveBar _sb;
		protected HtmlInputHidden _ihDirty;
		protected string _sClass;
		private ProjectRules _oPrjRules;
		protected System.Web.UI.WebControls.RadioButton _rbOne;
		protected Controls.SelectAllCheckBox _chkAllRules;
		protected const string Test = "test";
		protected const string Add = "add";
		protected const string Delete = "delete";
		protected const string Clone = "clone";

		protected Controls.WebPartItemCollection RuleItems
		{
			get
			{
				Controls.WebPartItemCollection items = new Controls.WebPartItemCollection();
				// Without ModifyMailings every toolbar item is disabled. Test also needs at least
				// one rule and no unsaved changes, so it is greyed out while IncomingDirty is set,
				// and Delete and Clone need at least one rule.
				bool security = Security.ModifyMailings;

				items.Add(new Controls.WebPartRedirectItem(Test
					, Resource.GetString("Test")
					, Resource.GetString("TestRulesTitle")
					, Constants.Image.TestIcon
					, Constants.Image.TestDisabledIcon
					, security && CurrentIncomingRules.Count > 0 && !IncomingDirty));

				items.Add(new Controls.WebPartRedirectItem(Add
					, Resource.GetString("Add")
					, Resource.GetString("AddRuleTitle")
					, Constants.Image.AddIcon
					, Constants.Image.AddDisabledIcon
					, security));

				items.Add(new Controls.WebPartItem(Delete
					, Resource.GetString("Delete")
					, Resource.GetString("DeleteRuleTitle")
					, Constants.Image.DeleteIcon
					, Constants.Image.DeleteDisabledIcon
					, security && CurrentIncomingRules.Count > 0));

				items.Add(new Controls.WebPartItem(Clone
					, Resource.GetString("Clone")
					, Resource.GetString("CloneRuleTitle")
					, Constants.Image.CloneIcon
					, Constants.Image.CloneDisabledIcon
					, security && CurrentIncomingRules.Count > 0));

				return items;
			}
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				// The whole edited list replaces the processor's rules, and the modification date
				// is stamped before Mailing.Save writes them.
				MessageProcessor messageProcessor = Mailing.MessageProcessor;
				messageProcessor.ModificationDate = System.DateTime.Now;
				messageProcessor.IncomingRules = this.CurrentIncomingRules;

				Mailing.Save();
				Redirect();
			}
			catch (System.Threading.ThreadAbortException)
			{ }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			Redirect();
		}

		private void _rptRules_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			RepeaterItem item = e.Item;

			switch (item.ItemType)
			{
				case ListItemType.Header:
					// Kept in a field because the Delete and Clone handlers and OnPreRender read
					// the selection from this checkbox.
					_chkAllRules = item.FindControl("_chkAllRules") as Controls.SelectAllCheckBox;
					break;
				case ListItemType.Item:
				case ListItemType.AlternatingItem:
					{
						string itemIndex = item.ItemIndex.ToString();
						Controls.MoveTable mt = item.FindControl("_mt") as Controls.MoveTable;

						if (mt != null)
						{
							// The row index goes in ClickParam, and the move handlers parse it
							// back to find which rule to shift.
							mt.MoveUpLink.Click += new LinkClickEventHandler(lnkMoveRuleUp_Click);
							mt.MoveUpLink.ClickParam = itemIndex;
							mt.MoveDownLink.Click += new LinkClickEventHandler(lnkMoveRuleDown_Click);
							mt.MoveDownLink.ClickParam = itemIndex;
						}
						break;
					}
			}

			switch (item.ItemType)
			{
				// Header and alternating rows get "rptitem" and plain rows get "rptaltitem", so
				// the first data row (index 0, an Item) is styled "rptaltitem".
				case ListItemType.Header:
				case ListItemType.AlternatingItem:
					this._sClass = "rptitem";
					break;
				case ListItemType.Item:
					this._sClass = "rptaltitem";
					break;
			}
		}

		protected void lnkEditRule_Click(object sender, LinkClickEventArgs e)
		{
			try
			{
				// e.Param holds the repeater row index, which matches the rule's position in
				// CurrentIncomingRules.
				CurrentRuleIndex = int.Parse(e.Param);
				CurrentRule = CurrentIncomingRules[CurrentRuleIndex];

				KeepRuleAndRedirect("rule.aspx");
			}
			catch (System.Threading.ThreadAbortException)
			{ }
			catch (Exception ex)
			{
				Common.RedirectError(ex, true);
			}
		}

		private void lnkMoveRuleUp_Click(object sender, LinkClickEventArgs e)
		{
			// Reordering is a pending edit, so the dirty flag is set and the page reloads to show
			// the new order.
			IncomingDirty = true;
			CurrentIncomingRules.MoveUp(int.Parse(e.Param));
			KeepIncomingAndRedirect("incomingprocess.aspx");
		}


		private void lnkMoveRuleDown_Click(object sender, LinkClickEventArgs e)
		{
			IncomingDirty = true;
			CurrentIncomingRules.MoveDown(int.Parse(e.Param));
			KeepIncomingAndRedirect("incomingprocess.aspx");
		}

		protected void _wpRules_Click(object sender, Controls.WebPartClickEventArgs e)
		{
			switch (e.ClickedItem)
			{
				case Test:
					KeepIncomingAndRedirect("ruletest.aspx");
					break;
				case Add:
					// A new rule gets index -1 because it has no position in the list yet.
					CurrentRuleIndex = -1;
					CurrentRule = new IncomingRule();

					KeepRuleAndRedirect("rule.aspx");
					break;
				case Delete:
					// With nothing selected, no change is made and no redirect happens.
					if (_chkAllRules.SelectedValues.Count > 0)
					{
						IncomingDirty = true;

						// Positions come in descending order, so each RemoveAt leaves the
						// lower positions still to be removed in place.
						foreach (int i in _chkAllRules.SelectedPositions)
						{
							CurrentIncomingRules.RemoveAt(i);
						}
						KeepIncomingAndRedirect("incomingprocess.aspx");
					}
					break;
				case Clone:
					if (_chkAllRules.SelectedValues.Count > 0)
					{
						IncomingDirty = true;

						// Selected values are used as list indexes. Clones are appended at the
						// end, so the indexes of the original rules stay valid during the loop.
						// GetClonedName sees the growing list, including clones added earlier in
						// this loop.
						foreach (int id in _chkAllRules.SelectedValues)
						{
							IncomingRule incomingRule = (IncomingRule)CurrentIncomingRules[id].Clone();

							incomingRule.Name = welnoRen.Model.Common.GetClonedName(incomingRule.Name, CurrentIncomingRules);
							CurrentIncomingRules.Add(incomingRule);
						}
						KeepIncomingAndRedirect("incomingprocess.aspx");
					}
					break;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				base.OnLoad(e);

				_oPrjRules = ProjectItemManager.Current.Selected as ProjectRules;

				// Event subscriptions do not survive between requests, so they are attached again
				// on every load.
				this._sb.SaveButton.Click += new EventHandler(SaveButton_Click);
				this._sb.CancelButton.Click += new EventHandler(CancelButton_Click);
				this._rptRules.ItemDataBound += new RepeaterItemEventHandler(_rptRules_ItemDataBound);

				if (IsPostBack)
				{
					// The rules radio button maps to First and the other choice to All.
					CurrentIncomingRules.Action = (_rbRules.Checked) ? IncomingRuleOperator.First : IncomingRuleOperator.All;

					// The hidden field is set to "yes" on the client when a tracked control
					// changes, which restores the dirty state across the postback.
					IncomingDirty = _ihDirty.Value == "yes";
					// Binding here raises ItemDataBound before postback events fire, so
					// _chkAllRules and the move-link handlers exist when the click handlers run.
					this.Page.DataBind();
				}
			}
			catch (System.Threading.ThreadAbortException)
			{ }
			catch (Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			Controls.WebPartItem deleteItem = _wpRules.Items[Delete];
			// Doubled braces are literal braces in string.Format. The message is escaped for
			// single quotes because it sits inside a single-quoted script string, and the default
			// postback runs only when a checkbox is selected.
			deleteItem.ClientEvent = string.Format(
				"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}"
					, this._chkAllRules.ClientID
					, StringUtility.Escape(Resource.GetString("MsgNoRuleSelected"), "'")
					, _wpRules.GetDefaultClientEvent(deleteItem));

			Controls.WebPartItem cloneItem = _wpRules.Items[Clone];
			cloneItem.ClientEvent = string.Format(
				"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}"
				, this._chkAllRules.ClientID
				, StringUtility.Escape(Resource.GetString("MsgNoRuleSelected"), "'")
				, _wpRules.GetDefaultClientEvent(cloneItem));

			// Focus goes to whichever processing mode is currently chosen.
			if (_rbRules.Checked)
			{
				this._rbRules.Focus();
			}
			else
			{
				this._rbReceiveMail.Focus();
			}
						
			// Changing either radio button marks the page as having unsaved changes through the
			// save bar.
			this._sb.RegisterControl(_rbReceiveMail, "setDirtyFlag(this);");
			this._sb.RegisterControl(_rbRules, "setDirtyFlag(this);");

			Javascript.AppendToAttribute(_rbReceiveMail, "onclick", "refreshUI();");
			Javascript.AppendToAttribute(_rbRules, "onclick", "refreshUI();");
		}

		#region Auxiliary methods

		private void Redirect()
		{
			// Returns to this page with the process tab selected, which drops any pending changes
			// unless they were saved first.
			Response.Redirect(_oPrjRules.BuildUrl("incomingprocess.aspx", "tab", "process"));
		}
		#endregion
	}
}
