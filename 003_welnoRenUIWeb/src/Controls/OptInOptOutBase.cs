/*
 * Base page keeping three strings across the opt-in/opt-out pages: an HTML text and the subscribe
 * and unsubscribe rules. KeepOptInOptOutAndRedirect puts them in session before redirecting to a
 * page under the selected list, and OnInit takes them back and clears the keys. View state keeps
 * them over postbacks. There is no lazy default, so each value stays null until a page sets it.
 */
using System;
using System.Collections;
using DataModel = welnoRen.Model;
using WebUI = welnoRen.UI.Web;

namespace welnoRen.UI.Web.Controls
{
	public class OptInOptOutBase : ProjectPageBase
	{
		#region Attributes
		//attributes
		public const string HtmlKey = "OptInOptOutHtml";
		public const string SubscribeKey = "OptInOptOutSubscribeRule";
		public const string UnsubscribeKey = "OptInOptOutUnsubscribeRule";

		string _sHtml;
		string _sSubscribeRule;
		string _sUnsubscribeRule;
		#endregion
		#region init, view state
		//init
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			
			// A missing key yields null, which the string casts pass through unchanged.
			_sHtml = (string)Session[HtmlKey];
			_sSubscribeRule = (string)Session[SubscribeKey];
			_sUnsubscribeRule = (string)Session[UnsubscribeKey];

			Session.Remove(HtmlKey);
			Session.Remove(SubscribeKey);
			Session.Remove(UnsubscribeKey);
		}

        //load view state
        protected override void LoadViewState(object savedState)
		{
			if(savedState != null)
			{
				Hashtable state = (Hashtable)savedState;
				base.LoadViewState(state["base"]);
				_sHtml = (string)state[HtmlKey];
				_sSubscribeRule = (string)state[SubscribeKey];
				_sUnsubscribeRule = (string)state[UnsubscribeKey];
			}
		}

		//save view state
		protected override object SaveViewState()
		{
			// The values are saved through the properties, so whatever a page set during this
			// request comes back on the next postback.
			Hashtable state = new Hashtable();
			state["base"] = base.SaveViewState();
			state[HtmlKey] = CurrentHtml;
			state[SubscribeKey] = CurrentSubscribeRule;
			state[UnsubscribeKey] = CurrentUnsubscribeRule;
			return state;
		}
		#endregion
		#region Properties OptInOptOut
		//CurrentHtml
		protected string CurrentHtml
		{
			get{ return _sHtml; }
			set{ _sHtml = value; }
		}

		//CurrentSubscribeRule
		protected string CurrentSubscribeRule
		{
			get{ return _sSubscribeRule; }
			set{ _sSubscribeRule = value; }
		}

		//CurrentUnsubscribeRule
		protected string CurrentUnsubscribeRule
		{
			get{ return _sUnsubscribeRule; }
			set{ _sUnsubscribeRule = value; }
		}
		#endregion
		#region Utilities
		//Keep opt-in/opt-out and redirect
		protected void KeepOptInOptOutAndRedirect(string page, params string[] addParams)
		{
			//update session-stored values
			Session[HtmlKey] = CurrentHtml;
			Session[SubscribeKey] = CurrentSubscribeRule;
			Session[UnsubscribeKey] = CurrentUnsubscribeRule;

			//perform redirect
			Response.Redirect(ProjectList.BuildUrl(page, true, addParams));
		}
		#endregion
	}
}
