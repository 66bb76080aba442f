/*
 * Edits a dialing's ordered list of transformation rules on two pages that share CurrentDialing
 * and DialingDirty from DialingBase and send each other to one another through
 * KeepDialingAndRedirect. The dialing page shows the rules in a repeater. Each row's move and edit
 * links carry that row's index. The page deletes the checked rules, saves the dialing onto the
 * mailing, and tests a number by passing it in the "test" query parameter. The
 * dialingtransformation page takes a rule index from the "rule" query parameter, or -1 for a new
 * rule. It writes the two text boxes into the rule and validates it, then appends it or replaces
 * the rule at that index.
 */
using System;
using System.Collections;
using System.Text;
using ActivePlus.Text;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.UI.Web.Constants;
using welnoRen.UI.Web.Controls;
using System.Web.UI.WebControls;
using RollOverButton = welnoRen.UI.Web.Controls.RollOverButton;
using SelectAllCheckBox = welnoRen.UI.Web.Controls.SelectAllCheckBox;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	#region dialing
	/// <summary>
	/// Summary description for dialing.
	/// </summary>
	public class dialing : DialingBase
	{
		/// <summary>
		/// Its items come from RulesPartItems, and their clicks are handled by _wpRules_Click.
		/// </summary>
		protected WebPart _wpRules;

		/// <summary>
		/// These keys link three places: the items built in RulesPartItems, the cases in
		/// _wpRules_Click, and the _wpRules.Items[Delete] lookup in OnPreRender.
		/// </summary>
		protected const string Add = "add";
		protected const string Delete = "delete";

		#region rules transformations webpart
		protected void _wpRules_Click(object sender, WebPartClickEventArgs e)
		{
			switch(e.ClickedItem)
			{
				case Add:
					// No "rule" parameter is passed, so the editor page treats the rule as new and
					// sets its index to -1.
					KeepDialingAndRedirect("dialingtransformation.aspx");
					break;

				case Delete:
					// The dialing is marked dirty only when at least one checkbox is selected.
					if(_chkAll.SelectedValues.Count > 0) DialingDirty = true;
					foreach(string pos in _chkAll.SelectedPositions)
						try { CurrentDialing.Transformations.RemoveAt(int.Parse(pos)); } catch {}
					KeepDialingAndRedirect("dialing.aspx");
					break;
			}
		}

		protected WebPartItemCollection RulesPartItems
		{ get {
			WebPartItemCollection oItems = new WebPartItemCollection();
			// Both items need Security.ModifyMailings, and Delete also needs at least one existing
			// rule.
			bool bEnabled = Security.ModifyMailings;
			
			oItems.Add(new WebPartRedirectItem(Add, welnoRen.Resources.Resource.GetString("Add"), welnoRen.Resources.Resource.GetString("TransformationRuleAdd"), Constants.Image.AddIcon, Constants.Image.AddDisabledIcon, bEnabled));
			WebPartItem item = new WebPartItem(Delete, welnoRen.Resources.Resource.GetString("Delete"), welnoRen.Resources.Resource.GetString("TransformationRuleDelete"), Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon,  
				bEnabled && CurrentDialing.Transformations.Count > 0);
			oItems.Add(item);
			return oItems;
		}}
		#endregion

		#region SaveButton_Click
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				Mailing.Dialing = CurrentDialing;
				// A ThreadAbortException from the reload or redirect is let pass below so that it
				// is not reported as an error.
				Mailing.Save();
				welnoRen.UI.Web.ProjectPreview.Refresh();
				Common.ReloadPage();
			}
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) { 	Common.RedirectError(ex); }
		}
		#endregion
		#region CancelButton_Click
		private void CancelButton_Click(object sender, EventArgs e)
		{
			// The page reloads without copying CurrentDialing to Mailing, so unsaved rule changes
			// are not written.
			Common.ReloadPage();
		}
		#endregion

		#region lnkEdit_Click
		private void lnkEdit_Click(object sender, LinkClickEventArgs e)
		{
			// The row index set as ClickParam in rpt_ItemDataBound goes out as "rule", and
			// dialingtransformation parses it back into an index.
			KeepDialingAndRedirect("dialingtransformation.aspx", "rule", e.Param);
		}
		#endregion
		#region lnkMoveup_Click
		private void lnkMoveup_Click(object sender, LinkClickEventArgs e)
		{
			try
			{
				// For example, index 2 is removed and reinserted at 1, which swaps it with the
				// rule above. Index 0 changes nothing but still redirects.
				int iIndex = int.Parse(e.Param);
				ArrayList dt = CurrentDialing.Transformations;
				if(iIndex > 0)
				{
					object o = dt[iIndex];
					dt.RemoveAt(iIndex);
					dt.Insert(iIndex - 1, o);
					DialingDirty = true;
				}
				KeepDialingAndRedirect("dialing.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch (Exception ex)	{ Common.RedirectError(ex); }
		}
		#endregion
		#region lnkMovedown_Click
		private void lnkMovedown_Click(object sender, LinkClickEventArgs e)
		{
			try
			{
				int iIndex = int.Parse(e.Param);
				ArrayList dt = CurrentDialing.Transformations;
				// With 3 rules, index 1 moves to 2, while index 2 (Count-1) stays put. Order
				// matters because ResultingNumber stops at the first rule that matches.
				if (iIndex < dt.Count-1)
				{
					object o = dt[iIndex];
					dt.RemoveAt(iIndex);
					dt.Insert(iIndex + 1, o);
					DialingDirty = true;
				}
				KeepDialingAndRedirect("dialing.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch (Exception ex)	{ Common.RedirectError(ex); }
		}
		#endregion

		protected RollOverButton		_btnTest;
		protected TextBox		_txtNumber;
		protected Label			_ldlResult;
		protected SaveBar						_sb;
		protected System.Web.UI.HtmlControls.HtmlInputHidden _ihDirty;

		#region Test Code

		#region _btnTest_Click
		protected void _btnTest_Click(object sender, System.EventArgs e)
		{
			// The typed number goes into the "test" query parameter, and TestNumber reads it back
			// after the redirect.
			KeepDialingAndRedirect("dialing.aspx", "test", _txtNumber.Text);
		}
		#endregion
		#region TestNumber
		protected string TestNumber {get{ return Request.QueryString["test"]; }}
		#endregion
		#region ResultingNumber
		protected string ResultingNumber
		{
			get
			{
				string sTest = TestNumber;
				// Rules are tried in list order, and the first non-null Transform result wins. A
				// rule that throws ApplicationException is skipped. For example, if rule A returns
				// null and rule B returns "x", the match message is built from B.Source and "x".
				if(!string.IsNullOrEmpty(sTest))
				{
					foreach(DialingTransformation dt in CurrentDialing.Transformations)
					{
						try
						{
							string sResult = dt.Transform(sTest);
							if(sResult != null)
								return string.Format(welnoRen.Resources.Resource.GetString("TransformationRulesTestMatch"), sTest, dt.Source, sResult);
						}
						catch(ApplicationException) {}
					}
					return string.Format(welnoRen.Resources.Resource.GetString("TransformationRulesTestNoMatch"), sTest);
				}
				// With no "test" parameter the result is an empty string.
				return string.Empty;
			}
		}
		#endregion

		#endregion

		#region checkbox code

		protected SelectAllCheckBox		_chkAll;
	
		#endregion 

		protected void rpt_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			RepeaterItem item = e.Item;
			ListItemType type = item.ItemType;
			// The row index as a string becomes the ClickParam of the move and edit links, and
			// their handlers parse it back with int.Parse.
			string sItemIndex = item.ItemIndex.ToString();

			if(type == ListItemType.AlternatingItem || type == ListItemType.Item)
			{
				_sClass = e.Item.ItemType == ListItemType.Item ? "rptaltitem" : "rptitem";
			
				MoveTable mt = item.FindControl("mt") as MoveTable;
				// Handlers are attached during data binding, so the repeater must also be bound on
				// postbacks, which OnLoad does.
				mt.MoveUpLink.Click += new LinkClickEventHandler(lnkMoveup_Click);
				mt.MoveUpLink.ClickParam = sItemIndex;
				mt.MoveDownLink.Click += new LinkClickEventHandler(lnkMovedown_Click);
				mt.MoveDownLink.ClickParam = sItemIndex;
			
				Link        lnkEdit = (Link)item.FindControl("_lnkEdit");
				lnkEdit.ClickParam = sItemIndex;
				lnkEdit.Click += new LinkClickEventHandler(lnkEdit_Click);
			}
			else if(type == ListItemType.Header)
			{
				// _chkAll is assigned only from the header row, and both the Delete click and
				// OnPreRender depend on it.
				_chkAll = item.FindControl("_chkAll") as SelectAllCheckBox;
			}
		}
		
		protected string _sClass = "rptitem";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			((LinkButton)_sb.SaveButton).Click += new EventHandler(SaveButton_Click);
			((LinkButton)_sb.CancelButton).Click += new EventHandler(CancelButton_Click);
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Load runs before postback control events, so rebinding here reattaches the row
			// handlers and finds _chkAll in time for those events.
			if(IsPostBack) Page.DataBind();
		}
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			// Finish delete WebPart
			WebPartItem item = _wpRules.Items[Delete];

			// The client script alerts when no rule checkbox is selected and otherwise runs the
			// part's default client event. Doubled braces are literal braces in String.Format, and
			// the message is escaped for single quotes because it sits inside '...'.
			item.ClientEvent = 
				String.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}", 
				((System.Web.UI.Control)_chkAll).ClientID, StringUtility.Escape(welnoRen.Resources.Resource.GetString("MsgNoTransformationRulesSelected"), "'"), 
				_wpRules.GetDefaultClientEvent(item));
			
			// set focus on number
			_txtNumber.Focus();
		}
	}
	#endregion

	#region dialingtransformation
	public class dialingtransformation : DialingBase
	{
		protected TextBox       _txtSource;
		protected TextBox       _txtResult;
		/// <summary>
		/// A value of -1 marks a new rule; any other value is an index into
		/// CurrentDialing.Transformations.
		/// </summary>
		private int				_iTransformation;
		private DialingTransformation   _oTransformation;
		protected OkBar _sb;

		#region OnInit
		/// <summary>
		/// OnInit
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			((LinkButton)_sb.SaveButton).Click += new EventHandler(_btnOk_Click);
			((LinkButton)_sb.CancelButton).Click += new EventHandler(_btnCancel_Click);
		}
		#endregion
		/// <summary>
		/// Page_Load
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				string rule = Request.QueryString["rule"];
				// With no "rule" parameter, an empty rule is created. A parameter that is not a
				// number, or an index that is out of range, becomes an ArgumentException and goes
				// to the error page.
				if(rule == null)
				{
					_oTransformation = new DialingTransformation("","");
					_iTransformation = -1;
				}
				else
				{
					try
					{
						_iTransformation = int.Parse(rule);
						_oTransformation = (DialingTransformation)CurrentDialing.Transformations[_iTransformation];
					}
					catch
					{
						throw new ArgumentException();
					}
				}
			}
			catch(Exception ex)	
			{
				Common.RedirectError(ex);
			}
		}
		#region _btnOk_Click
		/// <summary>
		/// _btnOk_Click
		/// </summary>
		private void _btnOk_Click(object sender, EventArgs e)
		{
			try
			{
				// Source and Result are set before TestValidity, and the list is changed only
				// after it, so a rule that fails validation is neither added nor stored.
				_oTransformation.Source = _txtSource.Text;
				_oTransformation.Result = _txtResult.Text;
				_oTransformation.TestValidity();

				// A new rule is appended, so it is tried last by ResultingNumber.
				if (_iTransformation == -1)
					CurrentDialing.Transformations.Add(_oTransformation);
				else
					CurrentDialing.Transformations[_iTransformation] = _oTransformation;

				DialingDirty = true;
				KeepDialingAndRedirect("dialing.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch (Exception ex)	{ Common.RedirectError(ex);}
		}
		#endregion
		#region _btnCancel_Click
		/// <summary>
		/// _btnCancel_Click
		/// </summary>
		private void _btnCancel_Click(object sender, EventArgs e)
		{
			KeepDialingAndRedirect("dialing.aspx");
		}
		#endregion

		protected string HeaderIcon
		{
			// The header shows the add icon for a new rule and the edit icon otherwise.
			get { return _iTransformation == -1? Constants.Image.AddIcon : Constants.Image.EditIcon; }
		}

		protected string Source
		{
			get{ return _oTransformation.Source; }
		}
		protected string Result
		{
			get{ return _oTransformation.Result; }
		}

		#region Page_PreRender
		protected void Page_PreRender(object sender, EventArgs e)
		{
			_sb.RegisterControl(_txtSource);
			_sb.RegisterControl(_txtResult);
			// focus
			_txtSource.Focus();
		}
		#endregion
	}
	#endregion
}
