/*
 * Edits how a mailing handles incoming mail: download it, accept it (Save), or filter it by an
 * ordered list of conditions joined by AND or OR. The list is CurrentIncomingConditions from the
 * base class. On each postback the radio choices and the client dirty flag are copied into it.
 * Edits, moves, deletes and adds carry the list to another page through KeepIncomingAndRedirect or
 * KeepConditionAndRedirect. Save copies the list into the mailing's MessageProcessor and saves;
 * Cancel only returns to the download tab. Row binding wires each row's links and collects
 * complement cell IDs for client script.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Controls;
using ActivePlus.Web;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;
using System.Text;
using System.Collections.Specialized;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;

namespace welnoRen.UI.Web
{
	public class incomingdownload : IncomingBase
	{
		protected const string _tblComplementsID = "tblComplements";
		/// <summary>
		/// Format for one JavaScript element lookup. GetComplementsIDs joins one per collected
		/// cell, so IDs a and b give document.getElementById("a"),document.getElementById("b").
		/// </summary>
		private const string _sComplementFmt = @"document.getElementById(""{0}"")";

		#region accessors

		private StringCollection ComplementCells
		{
			get
			{
				// Created on first use so that row binding can add to it.
				if (_oComplementCells == null)
				{
					_oComplementCells = new StringCollection();
				}
				return _oComplementCells;
			}
		}

		protected WebPartItemCollection ConditionItems
		{
			get
			{	
				// A new collection is built on each read. Add needs only the ModifyMailings
				// permission. Delete also needs at least one condition in the list.
				return new WebPartItemCollection() {
				new WebPartRedirectItem(Add, Resource.GetString("Add"), Resource.GetString("AddConditionTitle"), Constants.Image.ConditionIcon, Constants.Image.ConditionIcon, Security.ModifyMailings),
				new WebPartItem(Delete, Resource.GetString("Delete"), Resource.GetString("DeleteConditionTitle"), Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon, Security.ModifyMailings && CurrentIncomingConditions.Count > 0)
				};
			}
		}
		#endregion
		
		#region page life cicle

		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// The radio choices are written into the condition list before DataBind. That way
				// the rebound repeater, and any handler that redirects, keep the chosen action and
				// operator even though nothing is saved yet.
				if (IsPostBack)
				{
					SetConditions();
					// Only the exact value "yes" counts as dirty; any other value, including
					// empty, clears IncomingDirty.
					IncomingDirty = _ihDirty.Value == "yes";
					this.Page.DataBind();	
				}
			}
			catch(System.Threading.ThreadAbortException)
			{
				// intentionally left blank
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{	
			// register controls to monitor their changes
			_sb.RegisterControl(_rbDownload, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbAcceptMail, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbConditions, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbAll, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbOne, "setDirtyFlag(this);");

			Javascript.AppendToAttribute(_rbDownload, "onclick", "refreshUI();");
			Javascript.AppendToAttribute(_rbAcceptMail, "onclick", "refreshUI();");
			Javascript.AppendToAttribute(_rbConditions, "onclick", "refreshUI();");
			Javascript.AppendToAttribute(_rbAll, "onclick", "setComplement();");
			Javascript.AppendToAttribute(_rbOne, "onclick", "setComplement();");
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				MessageProcessor oListProcessor = this.Mailing.MessageProcessor;
				// The modification date is stamped with local time. The processor's condition list
				// is then replaced by the edited one.
				oListProcessor.ModificationDate = DateTime.Now;

				// replace conditions
				oListProcessor.IncomingConditions = this.CurrentIncomingConditions;

				Mailing.Save();
				// Redirect ends the request with a ThreadAbortException, which the catch below
				// swallows.
				Redirect();
			}
			catch(System.Threading.ThreadAbortException)
			{
				// intentionally left blank
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			Redirect();	
		}
		
		protected void _rptConditions_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			ListItemType oItemType = e.Item.ItemType;
			switch (oItemType)
			{
				case ListItemType.Header:
					_chkAllConditions = e.Item.FindControl("_chkAllConditions") as SelectAllCheckBox;
					break;

				case ListItemType.Item:
				case ListItemType.AlternatingItem:
					// Only rows after the first add their comp cell, so the first row's cell is
					// never passed to client script.
					if (e.Item.ItemIndex > 0)
					{
						HtmlTableCell comp = e.Item.FindControl("comp") as HtmlTableCell;
						if (comp != null)
						{
							ComplementCells.Add(comp.ClientID);
						}
					}
					
					string sItemIndex = e.Item.ItemIndex.ToString();
					// ItemIndex is used as an index into CurrentIncomingConditions. This relies on
					// the repeater being bound to that list in the same order.
					bool bIsUnsubscribe = this.CurrentIncomingConditions[e.Item.ItemIndex] is UnsubscribeCondition;

					Link _lnkEdit = e.Item.FindControl("_lnkEdit") as Link;
					if (_lnkEdit != null)
					{
						_lnkEdit.Click += new LinkClickEventHandler(lnkEditCondition_Click);
						// ClickParam carries the row index as a string, and the click handlers
						// turn it back into a number with int.Parse. For unsubscribe conditions,
						// the first edit link is hidden and the second is disabled.
						_lnkEdit.ClickParam = sItemIndex;
						_lnkEdit.Visible = !bIsUnsubscribe;
					}

					Link _lnkEdit2 = e.Item.FindControl("_lnkEdit2") as Link;
					if (_lnkEdit2 != null)
					{
						_lnkEdit2.Click += new LinkClickEventHandler(lnkEditCondition_Click);
						_lnkEdit2.ClickParam = sItemIndex;
						_lnkEdit2.Enabled = !bIsUnsubscribe;
					}
					
					MoveTable _move = e.Item.FindControl("_mt") as MoveTable;
					if (_move != null)
					{
						_move.MoveUpLink.Click += new LinkClickEventHandler(lnkMoveConditionUp_Click);
						_move.MoveUpLink.ClickParam = sItemIndex;

						_move.MoveDownLink.Click += new LinkClickEventHandler(lnkMoveConditionDown_Click);
						_move.MoveDownLink.ClickParam = sItemIndex;
					}
					break;
				default:
					break;
			}

			// The header and alternating items get rptitem, and plain items get rptaltitem. Other
			// item types leave _sClass unchanged.
			switch (oItemType)
			{
				case ListItemType.Header:
				case ListItemType.AlternatingItem:
					_sClass = "rptitem";
					break;
				case ListItemType.Item:
					_sClass = "rptaltitem";
					break;
			}
		}
		
		protected void lnkEditCondition_Click(object sender, LinkClickEventArgs e)
		{
			try
			{
				// show condition page
				CurrentConditionIndex = int.Parse(e.Param);
				// The chosen condition and its index are kept. The page to open is chosen by the
				// condition's type, and ConditionTypeQuery with ConditionQueryValue is passed
				// along as a query pair.
				CurrentCondition = CurrentIncomingConditions[CurrentConditionIndex];

				string sConditionPageName = ConditionBase.GetConditionPageName(CurrentCondition, true);
				KeepConditionAndRedirect(sConditionPageName, ConditionTypeQuery, ConditionQueryValue);
			}
			catch(System.Threading.ThreadAbortException)
			{
				// intentionally left blank
			}
			catch(Exception ex)
			{
				Common.RedirectError(ex);
			}
		}

		private void lnkMoveConditionUp_Click(object sender, LinkClickEventArgs e)
		{
			// The list is flagged as changed and unsaved before the move. The page is then
			// reloaded with the list kept.
			IncomingDirty = true;
			CurrentIncomingConditions.MoveUp(int.Parse(e.Param));
			KeepIncomingAndRedirect("incomingdownload.aspx");
		}
		
		private void lnkMoveConditionDown_Click(object sender, LinkClickEventArgs e)
		{
			IncomingDirty = true;
			CurrentIncomingConditions.MoveDown(int.Parse(e.Param));
			KeepIncomingAndRedirect("incomingdownload.aspx");
		}

		protected void _wpConditions_Click(object sender, WebPartClickEventArgs e)
		{
			// Delete acts only when at least one checkbox is selected. Each position from
			// SelectedPositions is passed to RemoveAt in the order given.
			if (e.ClickedItem == Delete && _chkAllConditions.SelectedValues.Count > 0)
			{
				IncomingDirty = true;
				foreach (int i in _chkAllConditions.SelectedPositions)
				{
					CurrentIncomingConditions.RemoveAt(i);
				}
				KeepIncomingAndRedirect("incomingdownload.aspx");
			}
			else if (e.ClickedItem == Add)
			{
				KeepIncomingAndRedirect("conditionadd.aspx", ConditionTypeQuery, ConditionQueryValue);
			}
		}
		
		/// <summary>
		/// Override to add input for focus()
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			WebPartItem wItem = _wpConditions.Items[Delete];

			// Doubled braces are literal braces in string.Format. The message is escaped for
			// single quotes because it sits inside alert('...'). The item's default client event
			// runs only when a condition checkbox is selected.
			wItem.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}",
				_chkAllConditions.ClientID,
				ActivePlus.Text.StringUtility.Escape(Resource.GetString("MsgNoConditionSelected"),"'"),
				_wpConditions.GetDefaultClientEvent(wItem));

			// Focus follows the checked action radio, with Download as the fallback, in the same
			// order SetConditions uses.
			if (_rbAcceptMail.Checked)
			{
				_rbAcceptMail.Focus();
			}
			else if (_rbConditions.Checked)
			{
				_rbConditions.Focus();
			}
			else
			{
				_rbDownload.Focus();
			}
		}
		
		protected string GetConditionString(object sender)
		{
			using (RepeaterItem item = sender as RepeaterItem)
			{
				string sConditionString = null;
				if (item != null)
				{
					IncomingCondition iCondition = item.DataItem as IncomingCondition;
					if (iCondition != null)
					{
						// make first letter uppercase if it's the first condition
						if (item.ItemIndex == 0)
						{
							string s = iCondition.ToString();
							// Only the first condition is capitalized, so "subject contains x"
							// becomes "Subject contains x" while later rows keep their text as is.
							sConditionString = s.Substring(0, 1).ToUpper() + s.Substring(1);
						}
						else
						{
							sConditionString = iCondition.ToString();
						}

					}
				}
				return sConditionString;
			}
		}
		
		protected string GetComplementsIDs()
		{
			StringBuilder sb = new StringBuilder();
			// Returns null, not an empty string, when no complement cells were collected.
			if (ComplementCells == null || ComplementCells.Count == 0)
			{
				return null;
			}
			foreach (string s in ComplementCells)
			{
				if (sb.Length > 0) { sb.Append(','); }
				sb.AppendFormat(_sComplementFmt, s);
			}
			return sb.ToString();
		}
		#endregion

		private void Redirect()
		{
			Response.Redirect(ProjectRules.BuildUrl("incomingdownload.aspx", "tab", "download"));
		}
		
		private void SetConditions()
		{
			// Action precedence is AcceptMail, then Conditions, otherwise Download. The operator
			// is And only when the "all" radio is checked, and Or in every other case.
			if (_rbAcceptMail.Checked)
			{
				CurrentIncomingConditions.Action = IncomingAvailableAction.Save;
			}
			else if (_rbConditions.Checked)
			{
				CurrentIncomingConditions.Action = IncomingAvailableAction.Conditions;
			}
			else
			{
				CurrentIncomingConditions.Action = IncomingAvailableAction.Download;
			}

			CurrentIncomingConditions.Operator = 
				_rbAll.Checked ? IncomingBooleanOperator.And : IncomingBooleanOperator.Or;
		}

		#region fields
		protected WebPart _wpConditions;
		protected ImageRadioButton _rbDownload;
		protected ImageRadioButton _rbAcceptMail;
		protected ImageRadioButton _rbConditions;
		protected HtmlGenericControl _divContainer;
		protected ImageRadioButton _rbOne;
		protected ImageRadioButton _rbAll;
		protected Repeater _rptConditions;
		protected SaveBar _sb;
		protected HtmlInputHidden _ihDirty;
		protected SelectAllCheckBox _chkAllConditions;
		protected string _sClass;
		private StringCollection _oComplementCells;
		protected const string Add = "add";
		protected const string Delete = "delete";
		#endregion
	}
}
