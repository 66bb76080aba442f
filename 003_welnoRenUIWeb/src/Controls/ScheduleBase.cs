/*
 * Base page for editing the mailing's schedule on the result of Clone, together with a dirty flag.
 * KeepSchedule writes both to session, and OnInit reads them back and removes the keys. View state
 * carries them over postbacks. KeepScheduleAndRedirect and KeepScheduleAndRedirectError both call
 * KeepSchedule first, so edits survive both a normal redirect and the error page.
 */
using System;
using System.Collections;

using DataModel = welnoRen.Model;
using DataObjects = welnoRen.DataObjects;
using Mailing = welnoRen.Model.Mailing;
using WebUI = welnoRen.UI.Web;

namespace welnoRen.UI.Web.Controls
{
	public class ScheduleBase : ProjectPageBase
	{
		#region Attributes
		//Attributes
		protected const string TriggerParam = "trigger";
		public static readonly string ScheduleKey = "CurrentSchedule";
		public static readonly string DirtyKey = "ScheduleDirty";

		DataModel.Schedules.Schedule _oSchedule;
		object _oDirty;
		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			_oSchedule = (DataModel.Schedules.Schedule)Session[ScheduleKey];
			_oDirty = Session[DirtyKey];

			Session.Remove(ScheduleKey);
			Session.Remove(DirtyKey);
		}

        //load view state
        protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_oSchedule = (DataModel.Schedules.Schedule)state[ScheduleKey];
				// Always a bool, because SaveViewState writes ScheduleDirty here.
				_oDirty = (bool)state[DirtyKey];
			}
		}

		//save view state
		protected override object SaveViewState()
		{
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			state[ScheduleKey] = CurrentSchedule;
			state[DirtyKey] = ScheduleDirty;
			return state;
		}
		#endregion
		#region Schedule properties
		//CurrentSchedule
		protected DataModel.Schedules.Schedule CurrentSchedule
		{
			get
			{
				// Cloned from Mailing.Schedule on first read. After ResetCurrentSchedule, the next
				// read clones again and the edits held so far are dropped.
				if(_oSchedule == null)
					_oSchedule = (DataModel.Schedules.Schedule)Mailing.Schedule.Clone();
				return _oSchedule;
			}
			set{ _oSchedule = value; }
		}
		
		protected void ResetCurrentSchedule()
        {
            _oSchedule = null;
        }
		
		//ScheduleDirty
		protected bool ScheduleDirty
		{
			get
			{
				if(_oDirty == null)
					return false;
				return (bool)_oDirty;
			}
			set{ _oDirty = value; }
		}
		#endregion
		#region Utilities
		//Keep schedule
		protected void KeepSchedule()
		{
			//update session-stored values
			Session[ScheduleKey] = CurrentSchedule;
			Session[DirtyKey] = ScheduleDirty;
		}

		//Keep schedule and redirect
		protected void KeepScheduleAndRedirect(string page, params string[] addParams)
		{
			KeepSchedule();

			ProjectItem projectItem = ProjectItemManager.Current.Selected;
			// The target URL is built from the currently selected project item, with the given
			// extra parameters.
			Response.Redirect(projectItem.BuildUrl(page, true, addParams));
		}

		//Keep schedule and redirect in case of error
		protected void KeepScheduleAndRedirectError(Exception ex)
		{
			KeepSchedule();

			Common.RedirectError(ex, true);
		}
		#endregion
	}
}
