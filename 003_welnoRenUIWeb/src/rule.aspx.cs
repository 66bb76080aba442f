using System;
using System.Collections.Specialized;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using Link = ActivePlus.Web.Controls.Link;
using Image = welnoRen.UI.Web.Constants.Image;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Page that edits one incoming-mail rule. Edits to the name, the flag, the operator, the
	/// conditions and the actions stay on the current rule across redirects, and reach
	/// CurrentIncomingRules only in SaveButton_Click.
	/// </summary>
	public class rule : IncomingBase
	{
		#region Members

		protected SelectAllCheckBox _chkAllActions;
		protected SelectAllCheckBox _chkAllConditions;
		private StringCollection _oComplementCells;
		private const string _sComplementFmt = "document.getElementById(\"{0}\")";
		protected const string Add = "add";
		protected const string Delete = "delete";
		protected WebPart _wpConditions;
		protected WebPart _wpActions;
		protected ImageCheckBox _chkEnabled;
		protected TextBox _txtName;
		protected ImageRadioButton _rbOneCond;
		protected ImageRadioButton _rbAllCond;
		protected Repeater _rptConditions;
		protected Repeater _rptActions;
		protected OkBar _sb;
		protected HtmlInputHidden _ihDirty;
		protected string _sClass = "rptitem";

		#endregion

		#region Events

		#region Codebehind events

		/// <summary>
		/// Handles the <see cref="WebControl.Init"/> event of the page.
		/// Registers events handlers for the controls on the page.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that represents the event arguments.</param>
		/// <remarks>
		/// <para>
		/// <b>Control declarations required</b> : <see cref="_sb"/>, <see cref="_wpConditions"/>, <see cref="_wpActions"/>.
		/// </para>
		/// </remarks>
		protected override void OnInit(EventArgs e)
		{
			// The base initialisation runs first, so the save bar, cancel bar and webparts are
			// ready before their handlers are attached.
			base.OnInit(e);

			// Events handlers
			this.Load += new EventHandler(this.rule_Load);
			_sb.SaveButton.Click += new EventHandler(this.SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(this.CancelButton_Click);
			_wpConditions.Click += new WebPartClickEventHandler(this._wpConditions_Click);
			_wpActions.Click += new WebPartClickEventHandler(this._wpActions_Click);
		}

		/// <summary>
		/// Binds the data to the server controls of the page, including the page and its children server controls.
		/// </summary>
		/// <remarks>
		/// Sets the controls initial values if the page is building for the first round.
		/// </remarks>
		public override void DataBind()
		{
			try
			{
				// Any failure while binding, including in base.DataBind, sends the user back to
				// the incoming process page instead of showing this page.
				base.DataBind();

				if (!IsPostBack)
				{
					// The default name is proposed only on the first request. On postback the name
					// comes from the text box, copied in rule_Load.
					_txtName.Text = GetDefaultRuleName();
				}
			}
			catch (Exception )
			{
				KeepIncomingAndRedirect("incomingprocess.aspx");
			}
		}

		/// <summary>
		/// Handles the <see cref="Control.PreRender"/> event of the page.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> object that represents the event arguments.</param>
		/// <remarks>
		/// Finalizes the initializing of the controls that participate in the dirty flag mechanism.
		/// </remarks>
		/// <seealso cref="Control.PreRender"/>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Handle the webpart delete item
			WebPartItem item = _wpActions.Items[Delete];
			// The doubled braces are literal braces in the generated script. The alert text is
			// escaped for single quotes because it sits inside a '...' script literal. The
			// webpart's own delete event runs only when at least one action checkbox is selected.
			item.ClientEvent = String.Format(
				"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
				_chkAllActions.ClientID,
				ActivePlus.Text.StringUtility.Escape(Resource.GetString("MsgNoActionSelected"), "'"),
				_wpActions.GetDefaultClientEvent(item));

			// Same guard for the conditions webpart, using its own select-all checkbox and
			// message.
			item = _wpConditions.Items[Delete];
			item.ClientEvent = String.Format(
				"if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
				_chkAllConditions.ClientID,
				ActivePlus.Text.StringUtility.Escape(Resource.GetString("MsgNoConditionSelected"), "'"),
				_wpConditions.GetDefaultClientEvent(item));

			// Finalize the dirty flag setting
			_sb.RegisterControl(_chkEnabled, "setDirtyFlag(this);");
			// Unlike the other registered controls, the name box passes true as a second argument
			// to setDirtyFlag.
			_sb.RegisterControl(_txtName, "setDirtyFlag(this, true);");
			_sb.RegisterControl(_rbAllCond, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbOneCond, "setDirtyFlag(this);");
			// Clicking either operator radio button also runs setComplement(), after the
			// dirty-flag handler registered above.
			ActivePlus.Web.Javascript.AppendToAttribute(_rbAllCond, "onclick", "setComplement();");
			ActivePlus.Web.Javascript.AppendToAttribute(_rbOneCond, "onclick", "setComplement();");

			// The name box gets the focus each time the page renders.
			_txtName.Focus();
		}

		/// <summary>
		/// Handles the <see cref="Control.Load"/> event of the page.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// Copy the values from the controls to the current rule.
		/// For the <see cref="_ihDirty"/> control it also verifies if the page is dirty.
		/// </remarks>
		private void rule_Load(object sender, EventArgs e)
		{
			// On postback, update controls values from server info
			if (IsPostBack)
			{
				// Data for the rules
				CurrentRule.Enabled = _chkEnabled.Checked;
				// The form values are copied into the rule before Page.DataBind, so the controls
				// are rebuilt from the updated rule rather than from stale data.
				CurrentRule.Name = _txtName.Text;
				// Checking the all-conditions button gives And. Any other state, including neither
				// button checked, gives Or.
				CurrentRuleConditions.Operator = _rbAllCond.Checked ? IncomingBooleanOperator.And : IncomingBooleanOperator.Or;

				// Dirty flag
				RuleDirty = _ihDirty.Value == "yes";

				// Populate server information to controls
				Page.DataBind();
			}
		}

		/// <summary>
		/// Handles the clicks on saving buttons on the page (<see cref="OkBar.Save"/>, <see cref="OkBar.SaveClose"/>,
		/// <see cref="ConfirmationBar.Yes"/>, <see cref="ConfirmationBar.YesClose"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		/// <remarks>
		/// Saves the rule on the incoming processes.
		/// </remarks>
		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				// Check form issues
				if (String.IsNullOrEmpty(CurrentRule.Name))
				{
					// The name is checked before the actions, so an unnamed rule with no actions
					// reports the name error. Both errors reach KeepRuleAndRedirectError, which
					// keeps the rule being edited.
					throw Model.Common.ResourceException("ErrEmptyRuleName");
				}

				// Check logical issues
				if (CurrentRuleActions.Count == 0)
				{
					// Will be caught just after
					throw Model.Common.ResourceException("ErrNoActionInRule");
				}

				// Update rule
				RuleDirty = false;
				// The edited condition and action lists are attached to the rule only on save.
				// Cancelling leaves the stored rule unchanged.
				CurrentRule.Conditions = CurrentRuleConditions;
				CurrentRule.Actions = CurrentRuleActions;

				// Update collection
				if (CurrentRuleIndex != -1)
				{
					// A CurrentRuleIndex of -1 means the rule is new and is appended. Any other
					// value replaces the rule at that position.
					CurrentIncomingRules[CurrentRuleIndex] = CurrentRule;
				}
				else
				{
					CurrentIncomingRules.Add(CurrentRule);
				}

				// Save incoming processes
				IncomingDirty = true;

				// Return to the param page
				KeepIncomingAndRedirect("incomingprocess.aspx");
			}
			catch (System.Threading.ThreadAbortException )
			{
			}
			catch (Exception ex)
			{
				// The ThreadAbortException raised by the redirect is caught above, so only real
				// failures reach the error page.
				KeepRuleAndRedirectError(ex);
			}
		}

		/// <summary>
		/// Handles the clicks on canceling buttons on the page (<see cref="OkBar.Cancel"/>, <see cref="ConfirmationBar.No"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// Goes back to the incoming process page without saving rule modifications.
		/// </remarks>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			// Back to default page
			KeepIncomingAndRedirect("incomingprocess.aspx");
		}

		/// <summary>
		/// Handles the click on the edit link of each condition (<see cref="Link.Click"/>).
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">A <see cref="LinkClickEventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// Opens the condition page, depending on the type of edited condition.
		/// </remarks>
		/// <seealso cref="_rptConditions"/>
		protected void lnkEditCondition_Click(object sender, LinkClickEventArgs e)
		{
			try
			{
				// Current condition
				CurrentRuleConditionIndex = Int32.Parse(e.Param);
				// e.Param is the row index set as ClickParam during binding. A non-numeric value
				// or an index out of range is caught below and goes to the error page.
				CurrentRuleCondition = CurrentRuleConditions[CurrentRuleConditionIndex];

				// Open the right page
				string sNextPage = ConditionBase.GetConditionPageName(CurrentRuleCondition, true);

				// Redirect to the condition page
				KeepRuleConditionAndRedirect(sNextPage, ConditionTypeQuery, RuleConditionQueryValue);
			}
			catch (System.Threading.ThreadAbortException )
			{
			}
			catch (Exception ex)
			{
				KeepRuleAndRedirectError(ex);
			}
		}

		/// <summary>
		/// Handles the click on the edit link of each action (<see cref="Link.Click"/>).
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">A <see cref="LinkClickEventArgs"/> that contains the event data and the rule action position.</param>
		protected void lnkEditAction_Click(object sender, LinkClickEventArgs e)
		{
			try
			{
				// Current action
				CurrentRuleActionIndex = Int32.Parse(e.Param);
				// The action position is also passed on as the "index" query value for the action
				// page.
				CurrentRuleAction = CurrentRuleActions[CurrentRuleActionIndex];

				// Open the appropriate page
				string sNextPage = ActionBase.GetActionPageName(CurrentRuleAction, true);

				// Redirect to the action page
				KeepRuleActionAndRedirect(sNextPage, "index", e.Param);
			}
			catch (System.Threading.ThreadAbortException )
			{
			}
			catch (Exception ex)
			{
				KeepRuleAndRedirectError(ex);
			}
		}

		/// <summary>
		/// Handles all <see cref="Repeater"/>'s ItemDataBound events from the page.
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// <para>
		/// Binds the appropriate event for each repeat items.
		/// </para>
		/// <b>Required control declarations</b> : <see cref="_chkAllConditions"/>, <see cref="_chkAllActions"/>.
		/// </remarks>
		/// <seealso cref="_rptConditions"/>
		/// <seealso cref="_rptActions"/>
		protected void _rptConditions_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Get the item
			RepeaterItem item = e.Item;

			// Switch the type of the item
			switch (item.ItemType)
			{
				// Is the header ?
				case ListItemType.Header:
					// Some null assumptions
					_sClass = "rptitem";

					// Get the select all checkbox
					_chkAllConditions = item.FindControl("_chkAllConditions") as SelectAllCheckBox;
					// The header resets the class, so the first data row gets "rptaltitem" and
					// later rows alternate.
					break;

				// Is an item ?
				case ListItemType.Item:
					// Some null assumption
					_sClass = "rptaltitem";
					break;

				// Is an alternating item ?
				case ListItemType.AlternatingItem:
					// Some null assumption
					_sClass = "rptitem";
					break;
			}

			// Is a real item ?
			if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
			{
				// Complement condition ?
				if (item.ItemIndex > 0)
				{
					// Get the table cell
					HtmlTableCell tdComplement = item.FindControl("comp") as HtmlTableCell;

					// Add its id to the list
					if (tdComplement != null)
					{
						// Only rows after the first (ItemIndex > 0) add their cell id. The first
						// condition never appears in GetComplementsIDs.
						ComplementCells.Add(tdComplement.ClientID);
					}
				}

				// Prepare a string of index
				string sIndex = item.ItemIndex.ToString();

				// Get the movetable control
				MoveTable mt = item.FindControl("_mtCondition") as MoveTable;
				if (mt != null)
				{
					// Up
					mt.MoveUpLink.Click += new LinkClickEventHandler(this.lnkMoveConditionUp_Click);
					// ClickParam holds the row index as a string. The move handlers parse it back
					// with Int32.Parse.
					mt.MoveUpLink.ClickParam = sIndex;

					// Down
					mt.MoveDownLink.Click += new LinkClickEventHandler(this.lnkMoveConditionDown_Click);
					mt.MoveDownLink.ClickParam = sIndex;
				}
			}
		}

		/// <summary>
		/// Handles all <see cref="Repeater"/>'s ItemDataBound events from the page.
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// <para>
		/// Binds the appropriate event for each repeat items.
		/// </para>
		/// <b>Required control declarations</b> : <see cref="_chkAllConditions"/>, <see cref="_chkAllActions"/>.
		/// </remarks>
		/// <seealso cref="_rptConditions"/>
		/// <seealso cref="_rptActions"/>
		protected void _rptActions_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Get the item
			RepeaterItem item = e.Item;

			// Switch the type of the item
			switch (item.ItemType)
			{
				// Is the header ?
				case ListItemType.Header:
					// Some null assumptions
					_sClass = "rptitem";

					// Get the select all checkbox
					_chkAllActions = item.FindControl("_chkAllActions") as SelectAllCheckBox;
					// The header also captures the select-all checkbox that OnPreRender and
					// _wpActions_Click read.
					break;

				// Is an item ?
				case ListItemType.Item:
					// Some null assumption
					_sClass = "rptaltitem";
					break;

				// Is an alternating item ?
				case ListItemType.AlternatingItem:
					// Some null assumption
					_sClass = "rptitem";
					break;
			}

			// Is a real item ?
			if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem)
			{
				// Prepare a string of index
				string sIndex = item.ItemIndex.ToString();

				// Get the movetable control
				MoveTable mt = item.FindControl("_mtAction") as MoveTable;
				if (mt != null)
				{
					// Up
					mt.MoveUpLink.Click += new LinkClickEventHandler(this.lnkMoveActionUp_Click);
					mt.MoveUpLink.ClickParam = sIndex;

					// Down
					mt.MoveDownLink.Click += new LinkClickEventHandler(this.lnkMoveActionDown_Click);
					mt.MoveDownLink.ClickParam = sIndex;
				}

				// Get the link control
				Link lnk = item.FindControl("_lnkEditAction") as Link;
				if (lnk != null)
				{
					lnk.Click += new LinkClickEventHandler(this.lnkEditAction_Click);
					// Both edit links of a row send the same index to the same handler.
					lnk.ClickParam = sIndex;
				}

				// Get the second link control
				Link lnk2 = item.FindControl("_lnkEditAction2") as Link;
				if (lnk2 != null)
				{
					lnk2.Click += new LinkClickEventHandler(this.lnkEditAction_Click);
					// The second link is optional. A row template without it is skipped without
					// error.
					lnk2.ClickParam = sIndex;
				}
			}
		}

		#region WebPart events

		/// <summary>
		/// Handles the click on a webpart links from the page (<see cref="WebPart.Click"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="WebPartClickEventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// Handles the <see cref="_wpConditions"/> control.
		/// </remarks>
		/// <seealso cref="_wpConditions"/>
		private void _wpConditions_Click(object sender, WebPartClickEventArgs e)
		{
			// Check the clicked item
			if (e.ClickedItem == Delete && _chkAllConditions.SelectedValues.Count > 0)
			{
				// The rule is marked dirty before the redirect, so the reloaded page still counts
				// as modified.
				RuleDirty = true;

				// Remove the selected processes
				// .NET copies the index list, so there is no probem accessing it and changing the list in the same time
				foreach (int i in _chkAllConditions.SelectedPositions)
				{
					CurrentRuleConditions.RemoveAt(i);
				}

				// Redirect to the same page
				KeepRuleAndRedirect("rule.aspx");
			}
			else if (e.ClickedItem == Add)
			{
				// Add condition test to first test of first condition
				CurrentRuleConditionIndex = -1;

				// A CurrentRuleConditionIndex of -1 tells the next page that no existing condition
				// is being edited.
				KeepRuleAndRedirect("conditionadd.aspx", ConditionTypeQuery, RuleConditionQueryValue);
			}
		}

		/// <summary>
		/// Handles the click on a webpart links from the page (<see cref="WebPart.Click"/>).
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">A <see cref="WebPartClickEventArgs"/> object that contains the event data.</param>
		/// <remarks>
		/// Handles the <see cref="_wpActions"/> control.
		/// </remarks>
		/// <seealso cref="_wpActions"/>
		private void _wpActions_Click(object sender, WebPartClickEventArgs e)
		{
			// Check the clicked item
			if (e.ClickedItem == Delete && _chkAllActions.SelectedValues.Count > 0)
			{
				RuleDirty = true;

				// Remove the selected processes
				// .NET copies the index list, so there is no probem accessing it and changing the list in the same time
				foreach (int i in _chkAllActions.SelectedPositions)
				{
					CurrentRuleActions.RemoveAt(i);
				}

				// Redirect to the same page
				KeepRuleAndRedirect("rule.aspx");
			}
			else if (e.ClickedItem == Add)
			{
				// Add action
				KeepRuleAndRedirect("actionadd.aspx");
			}
		}

		#endregion

		#region Condition swapping

		/// <summary>
		/// Handles the Click event of a <see cref="Repeater"/> up link.
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">A <see cref="LinkClickEventArgs"/> that contains the event data and the rule condition position.</param>
		private void lnkMoveConditionUp_Click(object sender, LinkClickEventArgs e)
		{
			RuleDirty = true;
			// The page is reloaded after the move, so the rows and their index parameters are
			// bound again in the new order.
			CurrentRuleConditions.MoveUp(Int32.Parse(e.Param));

			// redirect to the same page
			KeepRuleAndRedirect("rule.aspx");
		}

		/// <summary>
		/// Handles the Click event of a <see cref="Repeater"/> down link.
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">A <see cref="LinkClickEventArgs"/> that contains the event data and the rule condition position.</param>
		/// <remarks>
		/// The set of the <see cref="CurrentRuleConditions"/> will make the <see cref="IncomingCondition.Index"/> updated.
		/// </remarks>
		private void lnkMoveConditionDown_Click(object sender, LinkClickEventArgs e)
		{
			RuleDirty = true;
			CurrentRuleConditions.MoveDown(Int32.Parse(e.Param));

			// redirect to the same page
			KeepRuleAndRedirect("rule.aspx");
		}

		#endregion

		#region Action Swapping

		/// <summary>
		/// Handles the Click event of a <see cref="Repeater"/> up link.
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">A <see cref="LinkClickEventArgs"/> that contains the event data and the rule action position.</param>
		private void lnkMoveActionUp_Click(object sender, LinkClickEventArgs e)
		{
			RuleDirty = true;
			CurrentRuleActions.MoveUp(Int32.Parse(e.Param));

			// redirect to the same page
			KeepRuleAndRedirect("rule.aspx");
		}

		/// <summary>
		/// Handles the Click event of a <see cref="Repeater"/> down link.
		/// </summary>
		/// <param name="sender">The source of the event, the <see cref="Repeater"/> object.</param>
		/// <param name="e">A <see cref="LinkClickEventArgs"/> that contains the event data and the rule action position.</param>
		/// <remarks>
		/// The set of the <see cref="CurrentRuleActions"/> will make the <see cref="IncomingRuleAction.Index"/> updated.
		/// </remarks>
		private void lnkMoveActionDown_Click(object sender, LinkClickEventArgs e)
		{
			RuleDirty = true;
			CurrentRuleActions.MoveDown(Int32.Parse(e.Param));

			// redirect to the same page
			KeepRuleAndRedirect("rule.aspx");
		}

		#endregion

		#endregion

		#endregion

		#region Methods

		#region Internal methods

		/// <summary>
		/// Gets the list of <see cref="HtmlTableCell"/> that must be hidden in the tables.
		/// </summary>
		/// <value>The list of the <see cref="HtmlTableCell"/> ids that must be hidden in the tables.</value>
		/// <seealso cref="GetComplementsIDs"/>
		private StringCollection ComplementCells
		{
			get
			{
				if (_oComplementCells == null)
				{
					// The list is created on first use, so the getter never returns null.
					_oComplementCells = new StringCollection();
				}

				return _oComplementCells;
			}
		}

		/// <summary>
		/// Gets the list of condition webpart items.
		/// </summary>
		/// <value>The list of webpart items ({<see cref="Add"/>, <see cref="Delete"/>}).</value>
		protected WebPartItemCollection ConditionItems
		{
			get
			{
				// Preparing the list
				WebPartItemCollection items = new WebPartItemCollection();

				try
				{
					// Adding items
					items.Add(new WebPartRedirectItem(Add, Resource.GetString("Add"), Resource.GetString("AddConditionTitle"),
						Image.ConditionIcon, Image.ConditionIcon, Security.ModifyMailings));
					items.Add(new WebPartItem(Delete, Resource.GetString("Delete"), Resource.GetString("DeleteConditionTitle"),
						Image.DeleteIcon, Image.DeleteDisabledIcon, Security.ModifyMailings && CurrentRuleConditions.Count > 0));
				}
				catch (System.Threading.ThreadAbortException )
				{
				}
				catch (Exception ex)
				{
					// Items added before a failure are still returned after the error redirect is
					// started.
					KeepRuleAndRedirectError(ex);
				}

				return items;
			}
		}

		/// <summary>
		/// Gets the list of action webpart items.
		/// </summary>
		/// <value>The list of webpart items ({<see cref="Add"/>, <see cref="Delete"/>}).</value>
		protected WebPartItemCollection ActionItems
		{
			get
			{
				return new WebPartItemCollection
				{
					// Adding items
					new WebPartRedirectItem(Add, Resource.GetString("Add"), Resource.GetString("AddActionTitle"),
						Image.AddIcon, Image.AddDisabledIcon, Security.ModifyMailings),
					new WebPartItem(Delete, Resource.GetString("Delete"), Resource.GetString("DeleteActionTitle"),
						Image.DeleteIcon, Image.DeleteDisabledIcon, Security.ModifyMailings && CurrentRuleActions.Count > 0)
				};
			}
		}

		#endregion

		#region Web form methods

		/// <summary>
		/// Sets the CSS class for <see cref="_rptConditions"/> and <see cref="_rptActions"/> items.
		/// </summary>
		/// <param name="item">An <see cref="IncomingCondition"/> object to create test for.</param>
		/// <returns><c>true</c> if the <see cref="IncomingCondition.Editable"/> property has been set to <c>true</c> ; <c>false</c> otherwise.</returns>
		protected static bool IsConditionEditable(object item)
		{
			// Cast the item
			IncomingCondition incomingCondition = item as IncomingCondition;

			// Get the editable property
			return incomingCondition != null && incomingCondition.Editable;
		}

		/// <summary>
		/// Gets the icon to show in header according to the <see cref="CurrentRuleIndex"/>.
		/// </summary>
		/// <returns>The corresponding icon.</returns>
		/// <remarks>
		/// If <see cref="CurrentRuleIndex"/> equals -1, the page is supposed to work in addition mode ; Otherwise, it
		/// should be working in edition mode.
		/// </remarks>
		/// <seealso cref="GetHeaderText"/>
		protected string GetHeaderIcon()
		{
			// A CurrentRuleIndex of -1 means add mode. Any other value means edit mode.
			return CurrentRuleIndex == -1 ? Image.AddIcon : Image.EditIcon;
		}

		/// <summary>
		/// Gets the text to show in header according to the <see cref="CurrentRuleIndex"/>.
		/// </summary>
		/// <returns>The corresponding text.</returns>
		/// <remarks>
		/// In edition, the name of the current rule is shown to identify it immediately.
		/// </remarks>
		/// <seealso cref="GetHeaderIcon"/>
		protected string GetHeaderText()
		{
			// Addition
			return (CurrentRuleIndex == -1)
				? Resource.GetString("IncRuleAddLbl")
				: String.Format(Resource.GetString("IncRuleEditLblFmt"), CurrentRule.Name);
		}

		/// <summary>
		/// Gets the summary sentence of <see cref="IncomingCondition"/> in <see cref="_rptConditions"/>.
		/// </summary>
		/// <param name="sender">The <see cref="RepeaterItem"/> of which the data item is an <see cref="IncomingCondition"/>.</param>
		/// <returns>The appropriate sentence, beginning with a majuscule for the first row.</returns>
		/// <seealso cref="GetActionString"/>
		protected static string GetConditionString(object sender)
		{
			// Returns null when sender is not a RepeaterItem or its data item is not an
			// IncomingCondition.
			using (RepeaterItem item = sender as RepeaterItem)
			{
				string text = null;

				if (item != null)
				{
					IncomingCondition condition = item.DataItem as IncomingCondition;

					if (condition != null)
					{
						if (item.ItemIndex == 0)
						{
							string s = condition.ToString();
							// Only the first row is capitalised, for example "contains x" becomes
							// "Contains x". Later rows keep the text as it is.
							text = s.Substring(0, 1).ToUpper() + s.Substring(1);
						}
						else
						{
							text = condition.ToString();
						}
					}
				}

				return text;
			}
		}

		/// <summary>
		/// Gets the summary sentence of <see cref="IncomingRuleAction"/> in <see cref="_rptActions"/>.
		/// </summary>
		/// <param name="sender">The <see cref="RepeaterItem"/> of which the data item is an <see cref="IncomingRuleAction"/>.</param>
		/// <returns>The appropriate sentence.</returns>
		/// <seealso cref="GetConditionString"/>
		protected static string GetActionString(object sender)
		{
			using (RepeaterItem item = sender as RepeaterItem)
			{
				string text = null;

				if (item != null)
				{
					IncomingRuleAction action = item.DataItem as IncomingRuleAction;

					if (action != null)
					{
						if (item.ItemIndex == 0)
						{
							string s = action.ToString();
							// Same first-row capitalisation as in GetConditionString.
							text = s.Substring(0, 1).ToUpper() + s.Substring(1);
						}
						else
						{
							text = action.ToString();
						}
					}
				}

				return text;
			}
		}

		/// <summary>
		/// Gets the list of <see cref="HtmlTableCell"/>s that must be hidden in the tables.
		/// </summary>
		/// <returns>A coma-separated string containing all the wanted ids.</returns>
		/// <seealso cref="ComplementCells"/>
		protected string GetComplementsIDs()
		{
			// Path only if available
			if (ComplementCells == null || ComplementCells.Count == 0)
			{
				// Returns null, not an empty string, when no row added a cell.
				return null;
			}

			// Initialize
			StringBuilder sb = new StringBuilder();

			// Loop
			foreach (string s in ComplementCells)
			{
				// Add coma if needed
				if (sb.Length > 0)
				{
					// The entries are separated by commas. For ids a and b the result is
					// document.getElementById("a"),document.getElementById("b").
					sb.Append(',');
				}

				// Append piece of code
				sb.AppendFormat(_sComplementFmt, s);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Gets the name to propose by default for the name of a new rule.
		/// </summary>
		/// <returns>An incoming process name.</returns>
		/// <remarks>
		/// If the <see cref="IncomingRule.Name"/> of the <see cref="CurrentRule"/> is empty, a default name is proposed.
		/// It is composed of a localized prefix followed by a sequential number. The whole is made such as to avoid
		/// name conflicts with the existing rules.
		/// </remarks>
		protected string GetDefaultRuleName()
		{
			// Preparing a sequential default name
			if (String.IsNullOrEmpty(CurrentRule.Name))
			{
				// Retrieve from resource files
				string sName = Resource.GetString("RuleDefaultName");
				string sInexistantMask = sName + " ({0})";
				// Numbering starts at 2. If "Rule" is taken, the proposal is "Rule (2)", then
				// "Rule (3)", until CurrentIncomingRules has no rule by that name.
				int i = 2;

				// Sequentially looping process for the right name
				while (CurrentIncomingRules[sName] != null)
				{
					sName = String.Format(sInexistantMask, i);
					i++;
				}

				return sName;
			}

			// Nothing new
			return CurrentRule.Name;
		}

		#endregion

		#endregion
	}
}
