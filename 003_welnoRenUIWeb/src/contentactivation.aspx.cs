/*
 * Edits whether a mailing content is always used, never used or used under conditions, together
 * with the list of conditions and the And/Or operator that joins them. On postback, Page_Load
 * copies the radio button choices into CurrentContent and rebinds the page. During that binding,
 * rpt_ItemDataBound wires edit links, captures the select-all checkbox and collects complement
 * cell IDs for GetComplementsIDs. Page_PreRender attaches the client scripts. Add, Delete and edit
 * go to other pages through KeepContentAndRedirect, so unsaved edits survive the redirect. Saving
 * stores CurrentContent in the mailing.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web.UI.WebControls;
using ActivePlus.Text;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.Model.Exceptions;
using welnoRen.UI.Web.Controls;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;

namespace welnoRen.UI.Web
{
	
	public class contentactivation : welnoRen.UI.Web.Controls.ContentActivationBase
	{
		protected WebPart _wpItems;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _ihDirty;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbContentEnabled;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbContentDisabled;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbContentCondition;
		protected System.Web.UI.HtmlControls.HtmlGenericControl _divContainer;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbConditionsOr;
		protected ActivePlus.Web.Controls.ImageRadioButton _rbConditionsAnd;
		protected System.Web.UI.WebControls.Repeater rpt;
		protected welnoRen.UI.Web.Controls.SaveBar _sb;

		#region Construction

		protected const string _tblComplementsID = "tblComplements";
		/// <summary>
		/// Each collected cell ID becomes a client expression of the form
		/// document.getElementById("id").
		/// </summary>
		private const string _sComplementFmt="document.getElementById(\"{0}\")";
		private StringCollection _oComplementCells;
		/// <summary>
		/// The collection is created on first use.
		/// </summary>
		private StringCollection ComplementCells
		{
			get
			{
				if (_oComplementCells == null)
				{
					_oComplementCells = new StringCollection();
				}
				return _oComplementCells;
			}
		}

		/// <summary>
		/// Joins the lookups for all collected complement cells with commas. For example, IDs "c1"
		/// and "c2" give document.getElementById("c1"),document.getElementById("c2"). It returns
		/// null when no cells were collected, so it is only useful after the repeater has been
		/// bound.
		/// </summary>
		protected string GetComplementsIDs()
		{
			StringBuilder sb = new StringBuilder();
			if (ComplementCells == null || ComplementCells.Count == 0)
			{
				return null;
			}
			foreach (string id in ComplementCells)
			{
				if (sb.Length > 0)
				{
					sb.Append(",");
				}
				sb.AppendFormat(_sComplementFmt, id);
			}
			return sb.ToString();
		}

		#endregion
		
		#region UI
		protected SelectAllCheckBox _chkAll;
		protected const string Add = "add";
		protected const string Delete = "delete";
		/// <summary>
		/// A new collection is built on each read. Add is enabled with the ModifyMailings
		/// permission; Delete also needs at least one current condition.
		/// </summary>
		protected WebPartItemCollection ConditionsPartItems
		{
			get
			{
				WebPartItemCollection oItems = new WebPartItemCollection
					{
					    new WebPartRedirectItem(Add, Resource.GetString("Add"), Resource.GetString("AddConditionTitle"), UI.Web.Constants.Image.AddIcon, UI.Web.Constants.Image.AddDisabledIcon, Security.ModifyMailings)
						, new WebPartItem(Delete, Resource.GetString("Delete"), Resource.GetString("DeleteConditionTitle"), UI.Web.Constants.Image.DeleteIcon, UI.Web.Constants.Image.DeleteDisabledIcon, Security.ModifyMailings && CurrentConditions.Count > 0)
					};
				return oItems;
			}
		}

		
		/// <summary>
		/// Returns the condition text for a repeater row, with its first letter upper-cased on the
		/// first row only; for example, "where x" becomes "Where x". It returns null when the
		/// sender is not a RepeaterItem or its DataItem is not a ContentCondition.
		/// </summary>
		protected string GetConditionString(object sender)
		{
			using (RepeaterItem rptItem = sender as RepeaterItem)
			{
				string sReturn = null;
				if (rptItem != null)
				{
					ContentCondition oCond = rptItem.DataItem as ContentCondition; 
					if (oCond != null)
					{
						if (rptItem.ItemIndex == 0)
						{
							string sTemp = oCond.ToString();
							sReturn = sTemp.Substring(0, 1).ToUpper() + sTemp.Substring(1);
						}
						else
						{
							sReturn = oCond.ToString();
						}
					}
				}
				return sReturn;
			}
		}
        #endregion
        #region Events


		#region SaveButton_Click
		private void SaveButton_Click(object sender, System.EventArgs e)
		{

			try
			{
				// Conditional activation with no conditions is rejected. The exception goes to
				// KeepContentAndRedirectError, so the user's edits are kept.
				if (CurrentContent.Enabled == YesNoCondition.Condition &&  CurrentContent.Conditions.Count == 0)
				{
					throw new welnoRen.Model.Exceptions.ContentActivationConditionsException();
				}

				// The mailing's entry under this content name is replaced before the mailing is
				// saved, the preview refreshed and the page reloaded.
				Mailing.Contents[CurrentContent.Name] = CurrentContent;
				Mailing.Save();
				ProjectPreview.Refresh();
				Common.ReloadPage();
			}
			catch (System.Threading.ThreadAbortException) 
			{
			}
			catch (Exception ex) 
			{
				KeepContentAndRedirectError(ex);
			}
		}
		#endregion
		
		#region CancelButton_Click
		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			Common.ReloadPage();
		}
		#endregion

		#region _lnkEdit_Click
		protected void lnkEdit_Click(object sender, LinkClickEventArgs e)
		{
			// The repeater item index, stored as the link's ClickParam, is passed to the condition
			// editor as "index".
			KeepContentAndRedirect("fieldcontentcondition.aspx", new string[]{"index", e.Param});
		}
		#endregion
		
		#region _wpItems_Click
		protected void _wpItems_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				string sCommand = e.ClickedItem;
				switch (sCommand)
				{
					case Add:
                        // A condition needs a receiver list, so without receivers NoListException
                        // is raised and shown through Common.RedirectError.
                        if (Mailing.Receivers.Count == 0)
					    {
					        throw new NoListException();
					    }
                        else
					    {
					        KeepContentAndRedirect("fieldcontentcondition.aspx");    
					    }
						break;
					case Delete:
						// Removes the conditions at the checked positions. The dirty flag is set
						// only if something was checked, and the page then redirects to itself
						// with the edited content kept.
						foreach (int i in _chkAll.SelectedPositions)
						{
							CurrentConditions.RemoveAt(i);
						}
						if (_chkAll.SelectedValues.Count > 0)
						{
							ContentDirty = true;
						}
						KeepContentAndRedirect("contentactivation.aspx");
						break;
				}
			}
			catch (System.Threading.ThreadAbortException) 
			{
			}
			catch (Exception ex) 
			{
				Common.RedirectError(ex);
			}			
		}
		#endregion

		#region rpt_ItemDataBound
		protected string _sClass = "rptitem";
		/// <summary>
		/// Header rows supply the select-all checkbox that Delete and Page_PreRender use. Data rows
		/// get their edit link wired with the row index. Every row except the first adds its "comp"
		/// cell's client ID. _sClass is set to "rptaltitem" after an Item and to "rptitem" after an
		/// AlternatingItem.
		/// </summary>
		protected void rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{			
			RepeaterItem oItem = e.Item;
			switch (oItem.ItemType)
			{
				case ListItemType.Header:
					object objTemp = e.Item.FindControl("_chkAll") as SelectAllCheckBox;
					if (objTemp != null)
					{
						_chkAll = objTemp as SelectAllCheckBox;
					}
					break;
				case ListItemType.Item:
				case ListItemType.AlternatingItem:
					Link lnkEdit = oItem.FindControl("_lnkEdit") as Link;
					if (lnkEdit != null)
					{
						lnkEdit.Click += new ActivePlus.Web.Controls.LinkClickEventHandler(lnkEdit_Click);
						lnkEdit.ClickParam = oItem.ItemIndex.ToString();
					}
					if (oItem.ItemIndex > 0)
					{
						object cplcell = oItem.FindControl("comp");
						System.Web.UI.HtmlControls.HtmlTableCell cell = cplcell as System.Web.UI.HtmlControls.HtmlTableCell;
						if (cell != null)
						{
							ComplementCells.Add(cell.ClientID);
						}
					}
					if (oItem.ItemType == ListItemType.Item)
					{
						_sClass = "rptaltitem";
					}
					else
					{
						_sClass = "rptitem";
					}
					break;
			}
		}

        #endregion

        #endregion
        #region Page_Init
		protected void Page_Init(object sender, System.EventArgs e) 
		{
			////
			//// Buttons
			////
			
			_sb.SaveButton.Click += new EventHandler(SaveButton_Click);
			_sb.CancelButton.Click += new EventHandler(CancelButton_Click);
		}
		#endregion

		#region Page_Load

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (IsPostBack)
			{
				// The posted radio choice is copied to the content first; the operator is updated
				// only when the content is conditional.
				CurrentContent.Enabled = GetPostContentEnabled();
				if (CurrentContent.Enabled == YesNoCondition.Condition)
				{
					CurrentConditions.Operator = _rbConditionsAnd.Checked?OperatorValue.And:OperatorValue.Or;
				}
                // Rebinding runs rpt_ItemDataBound again, which re-attaches the edit link handlers
                // and sets _chkAll.
                Page.DataBind();

			}
		}
		#endregion

		#region Page_PreRender
		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			WebPartItem del = _wpItems.Items[Delete];
			// On the client, Delete shows the localized alert when no checkbox is selected, with
			// its single quotes escaped, and otherwise runs the item's default event.
			del.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}"
				, _chkAll.ClientID
				, StringUtility.Escape(Resource.GetString("MsgNoConditionSelected"), "'")
				, _wpItems.GetDefaultClientEvent(del));

			////
			//// Controls.
			////

			_sb.RegisterControl(_rbContentEnabled, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbContentDisabled, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbContentCondition, "setDirtyFlag(this);");
			
			_sb.RegisterControl(_rbConditionsAnd, "setDirtyFlag(this);");
			_sb.RegisterControl(_rbConditionsOr, "setDirtyFlag(this);");

			// Changing the activation mode calls refreshUI; changing the operator calls
			// setComplement.
			ActivePlus.Web.Javascript.AppendToAttribute(_rbContentEnabled, "onclick", "refreshUI();");
			ActivePlus.Web.Javascript.AppendToAttribute(_rbContentDisabled, "onclick", "refreshUI();");
			ActivePlus.Web.Javascript.AppendToAttribute(_rbContentCondition, "onclick", "refreshUI();");

			ActivePlus.Web.Javascript.AppendToAttribute(_rbConditionsAnd, "onclick", "setComplement();");
			ActivePlus.Web.Javascript.AppendToAttribute(_rbConditionsOr, "onclick", "setComplement();");


			// Focus goes to the checked activation radio button, defaulting to Enabled.
			if (_rbContentDisabled.Checked)
			{
				_rbContentDisabled.Focus();
			}
			else if (_rbContentCondition.Checked)
			{
				_rbContentCondition.Focus();
			}
			else
			{
				_rbContentEnabled.Focus();
			}
		}
		#endregion Page_PreRender

		#region Helper methods

		/// <summary>
		/// Disabled maps to No and Condition to Condition; any other state, including none checked,
		/// maps to Yes.
		/// </summary>
		private YesNoCondition GetPostContentEnabled()
		{
            YesNoCondition oReturns;
			if (_rbContentDisabled.Checked)
			{
				oReturns = YesNoCondition.No;
			}
			else if (_rbContentCondition.Checked)
			{
				oReturns = YesNoCondition.Condition;
			}
			else
			{
				oReturns = YesNoCondition.Yes;
			}
			return oReturns;
		}
		#endregion
	}
}
