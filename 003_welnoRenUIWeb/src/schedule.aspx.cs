/*
 * Edits the action, login credentials and triggers of the current mailing's schedule, and saves or
 * discards those changes. On each postback, Page_Load copies the posted action, login and password
 * into CurrentSchedule before any click handler runs, so the handlers work on the edited values.
 * Adding or editing a trigger goes to scheduleedit.aspx. Clear and delete change the schedule in
 * place, set ScheduleDirty and redirect back here through KeepScheduleAndRedirect. Save validates,
 * saves, clears ScheduleDirty and reloads the page. _rpt_ItemCreated picks up the header's
 * select-all checkbox before the rows are built, so each row checkbox can be tied to it and the
 * delete handler can read the selected positions.
 */
using System;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.Model.Schedules;
using welnoRen.Model.Exceptions;
using ActivePlus.Web;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class schedule : ScheduleBase
	{
		#region Constants

		/// <summary>
		/// Command names of the web part items. The click handlers compare e.ClickedItem against
		/// them, and the same strings are used as resource keys for the item labels.
		/// </summary>
		protected const string TriggersAdd= "Add";
		protected const string TriggersDelete= "Delete";
		protected const string ScheduleClear= "Clear";
		#endregion
		#region Variables
		/// <summary>
		/// CSS class of the repeater row being created, "rptitem" or "rptaltitem", reset for every
		/// row in _rpt_ItemCreated.
		/// </summary>
		protected string _sItemClass;
		/// <summary>
		/// Replaced by the header's select-all checkbox when the repeater builds its header row;
		/// the row checkboxes and the delete item depend on it.
		/// </summary>
		protected SelectAllCheckBox _chkAll;
		protected WebPart _wpSchedule;
		protected WebPart _wpTriggers;

		protected DropDownList _ddlAction;
		protected Repeater _rpt;
		protected TextBox _txtLogin, _txtPassword;
		protected System.Web.UI.UpdatePanel ServerNotePanel;
		protected Note ServerNote;
		protected SaveBar _sb;
		#endregion

		#region protected methods
		/// <summary>
		/// The handlers are attached during Init, so they are already wired when the postback
		/// events for Save and Cancel are raised.
		/// </summary>
		protected void Page_Init(object sender, EventArgs e)
		{
			((LinkButton) this._sb.SaveButton).Click+=new EventHandler(SaveButton_Click);
			((LinkButton) this._sb.CancelButton).Click+=new EventHandler(CancelButton_Click);
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// Ties the schedule to the current mailing on every request, before anything else
				// reads it.
				CurrentSchedule.Mailing= Mailing;
				if (this.Page.IsPostBack)
				{
					// The posted value is the integer text produced by ActionItems; it is parsed
					// as an int and narrowed to short before the enum cast.
					ScheduleActions scheduleAction = (ScheduleActions)(short)int.Parse(_ddlAction.SelectedValue);
					this.CurrentSchedule.Action= scheduleAction;
					
					// The credentials are read on every postback, so even a trigger click carries
					// the typed login and password into the kept schedule.
					this.CurrentSchedule.Login= _txtLogin.Text;
					this.CurrentSchedule.Password= _txtPassword.Text;
				}
			}
			catch(Exception oException)
			{
				Common.RedirectError(oException);
			}
		}

		protected void Page_PreRender(object sender, EventArgs e)
		{
			_ddlAction.Focus();
			ClientScript.RegisterStartupScript(typeof(schedule), "init", ActivePlus.Web.Javascript.EmbedInPage("updateUI();"));
            WebPartItem deleteTriggerItem = _wpTriggers.Items[TriggersDelete];
            if (deleteTriggerItem != null)
            {
                // If no row checkbox is selected, the Delete item shows the localized
                // MsgNoTriggerSelected alert; otherwise it runs the item's default client event.
                // The message is escaped for single quotes because it sits inside a single-quoted
                // script string. The null check covers a collection without a Delete item.
                deleteTriggerItem.ClientEvent = string.Format("if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}", this._chkAll.ClientID, ActivePlus.Text.StringUtility.Escape(Resource.GetString("MsgNoTriggerSelected"), "'"), _wpTriggers.GetDefaultClientEvent(deleteTriggerItem));
            }
			ActivePlus.Web.Javascript.AppendToAttribute(_ddlAction, "onchange", "updateUI()");
			
			this._sb.RegisterControl(this._ddlAction);
			this._sb.RegisterControl(this._txtLogin);
			this._sb.RegisterControl(this._txtPassword);
		}
		#endregion
		#region properties
		protected static string ServerTimeNote
		{
			// Embeds the current server time, in the server's default format, in a span with id
			// "datetime" inside the localized note.
			get { return string.Format(Resource.GetString("ScheduleServerTimeNoteFmt"), @"<span id=""datetime"">" + DateTime.Now.ToString() + "</span>"); }
		}

		protected static string ServerTime
		{
			// Fixed pattern of year-month-day, a literal T, hours-minutes-seconds and the K
			// offset, which for DateTime.Now is the local offset.
			get { return DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ssK"); }
		}
		
		protected WebPartItemCollection ScheduleItems
		{
			get
			{
				WebPartItemCollection oWPIC= new WebPartItemCollection();
                // Clear is enabled only if the user may modify queues and there is something to
                // clear: an action other than None, or at least one trigger.
                WebPartItem clear = new WebPartItem(ScheduleClear, Resource.GetString(ScheduleClear), Resource.GetString("ScheduleDeleteWpTitle"), Constants.Image.ClearIcon, Constants.Image.ClearDisabledIcon, this.Security.ModifyQueues && (this.CurrentSchedule.Action != ScheduleActions.None || this.CurrentSchedule.Triggers.Count > 0));

                oWPIC.Add(clear);
				return oWPIC;
			}
		}

		protected WebPartItemCollection TriggersItems
		{
			get
			{
				WebPartItemCollection oWPIC= new WebPartItemCollection();
				// Add needs only the modify right; Delete also needs at least one existing
				// trigger.
				bool bCanModify= Security.ModifyQueues;
				
				WebPartItem oWPI;
				
				oWPI= new WebPartRedirectItem(TriggersAdd, Resource.GetString(TriggersAdd), Resource.GetString("ScheduleAddWpTitle"), Constants.Image.AddIcon, Constants.Image.AddDisabledIcon,  bCanModify);
				
				oWPIC.Add(oWPI);
				
				oWPI= new WebPartItem(TriggersDelete, Resource.GetString(TriggersDelete), Resource.GetString("ScheduleDeleteWpTitle"), Constants.Image.DeleteIcon, Constants.Image.DeleteDisabledIcon,bCanModify && CurrentSchedule.Triggers.Count > 0);
				
				oWPIC.Add(oWPI);

				return oWPIC;
			}
		}

		protected string GetLogin()
		{
			// A null or empty stored login falls back to the current thread principal's name.
			if(CurrentSchedule.Login==null || CurrentSchedule.Login== string.Empty)
				return Thread.CurrentPrincipal.Identity.Name;

			return CurrentSchedule.Login;
		}

		protected static ListItemCollection ActionItems
		{
			get
			{
				ListItemCollection oItems= new ListItemCollection();
				// Values are the enum's integer text, which Page_Load parses back into
				// ScheduleActions.
				oItems.Add(new ListItem(Resource.GetString("OptSchedNone"), ((int) ScheduleActions.None).ToString()));
				oItems.Add(new ListItem(Resource.GetString("OptSchedRenderAndSend"), ((int) ScheduleActions.RenderAndSend).ToString()));
				oItems.Add(new ListItem(Resource.GetString("OptSchedRender"), ((int) ScheduleActions.Render).ToString()));
				oItems.Add(new ListItem(Resource.GetString("OptSchedSend"), ((int) ScheduleActions.Send).ToString()));
				return oItems;
			}
		}
		
		protected string GetScheduledTaskHeader()
		{
			// Zero triggers gives the "not scheduled" text, more than one gives the "multiple"
			// text, and exactly one shows that trigger's own ToString.
			if(CurrentSchedule.Triggers.Count==0)
				return Resource.GetString("ScheduleTaskNotScheduled");
			else if(CurrentSchedule.Triggers.Count>1)
				return Resource.GetString("ScheduleTaskMultiple");
			else
				return CurrentSchedule.Triggers[0].ToString();
		}
		#endregion
		#region Events
		protected void ScheduleItems_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				if (e.ClickedItem == ScheduleClear)
				{
					// Clearing only swaps in an empty task and marks it dirty; nothing is stored
					// until Save is clicked.
					this.CurrentSchedule= Schedule.CreateEmptyTask();
					this.ScheduleDirty= true;
					this.KeepScheduleAndRedirect("schedule.aspx");
				}
				else
					KeepScheduleAndRedirect("schedule.aspx");
					
			}
			catch(System.Threading.ThreadAbortException)
			{
				// Rethrown so the general catch below does not turn the redirect's thread abort
				// into an error redirect.
				throw;
			}
			catch(Exception oException)
			{
				this.KeepScheduleAndRedirectError(oException);
			}
		}
		
		protected void TriggersItems_Click(object sender, WebPartClickEventArgs e)
		{
			try
			{
				switch (e.ClickedItem)
				{
					case TriggersAdd:
						KeepScheduleAndRedirect("scheduleedit.aspx");
						break;
					case TriggersDelete:
						// Positions come from the select-all checkbox that was tied to the rows in
						// _rpt_ItemCreated.
						foreach (int iPosition in _chkAll.SelectedPositions)
						  CurrentSchedule.Triggers.RemoveAt(iPosition);
						if (!this.ScheduleDirty)
							this.ScheduleDirty= true;
						KeepScheduleAndRedirect("schedule.aspx");
						break;
					default:
						KeepScheduleAndRedirect("schedule.aspx");
						break;
				}
			}
			catch(System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception oException)
			{
				this.KeepScheduleAndRedirectError(oException);
			}
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			try
			{
				// An action other than None needs at least one trigger. With triggers and an
				// action, an empty password is rejected. With action None, for example, zero
				// triggers and an empty password still save.
				if (CurrentSchedule.Action != ScheduleActions.None && CurrentSchedule.Triggers.Count == 0)
					throw new ScheduleNoTriggerException();
					
				if (CurrentSchedule.Password== null || CurrentSchedule.Password== string.Empty)
				{
					if (CurrentSchedule.Triggers.Count> 0 && CurrentSchedule.Action != ScheduleActions.None)
						throw new SchedulePasswordEmptyException();
				}					

				CurrentSchedule.Save();
				// Dirty is cleared only after a successful Save, and the saved schedule is kept
				// before the reload.
				ScheduleDirty= false;
				KeepSchedule();
				
				Common.ReloadPage();
			}
			catch (System.Threading.ThreadAbortException)
			{
				throw;
			}
			catch(Exception oException)
			{
				this.KeepScheduleAndRedirectError(oException);
			}
		}

		private static void CancelButton_Click(object sender, EventArgs e)
		{
			Common.ReloadPage();
		}
		
		private void lnkEdit_Click(object sender, ActivePlus.Web.Controls.LinkClickEventArgs e)
		{
			// Passes the row index in the TriggerParam query parameter, which scheduleedit reads
			// through TriggerIndex.
			KeepScheduleAndRedirect("scheduleedit.aspx", new string[] { TriggerParam, e.Param });
		}
		
		protected void _rpt_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			RepeaterItem item= e.Item;

			switch (item.ItemType)
			{
				// The header row is created before the item rows, so _chkAll is set by the time
				// each row checkbox is linked to it.
				case ListItemType.Header : _chkAll= (SelectAllCheckBox) item.FindControl("_chkAll"); break;
				case ListItemType.Item :
				case ListItemType.AlternatingItem :
					_sItemClass= item.ItemType==ListItemType.Item ? "rptitem" : "rptaltitem";
						
					SelectCheckBox chk= item.FindControl("_chk") as SelectCheckBox;
					// Rows without a "_chk" control are left unlinked.
					if (chk!= null)
						chk.SelectAllCheckBox= (ActivePlus.Web.Controls.SelectAllCheckBox) _chkAll;
																		
					ActivePlus.Web.Controls.Link lnkEdit      = (ActivePlus.Web.Controls.Link) item.FindControl("_lnkEdit");
					ActivePlus.Web.Controls.Link lnkTrigger   = (ActivePlus.Web.Controls.Link) item.FindControl("_lnkTrigger");
					// Both links carry the row's zero-based index, so clicking either link in the
					// third row opens the editor with "2".
					lnkEdit.ClickParam= lnkTrigger.ClickParam= item.ItemIndex.ToString();
					lnkEdit.Click    += new ActivePlus.Web.Controls.LinkClickEventHandler(lnkEdit_Click);
					lnkTrigger.Click += new ActivePlus.Web.Controls.LinkClickEventHandler(lnkEdit_Click);
					break;
			}
		}
		#endregion
	}
}
