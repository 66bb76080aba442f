/*
 * The last step of the opt-in/opt-out setup: it shows the generated HTML together with a note
 * about the subscribe and unsubscribe rules that were created. If the generated HTML or either
 * rule is missing, the user is sent back to optinoptout.aspx with the entered values kept. OnLoad
 * builds the note text, and NoteText returns it, or an empty string when it was never set.
 */
#region Using directives

using System;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using welnoRen.Common;
using welnoRen.Common.IO;
using welnoRen.UI.Web.Controls;
using welnoRen.Resources;
using welnoRen.Model;
using welnoRen.Model.Util;

#endregion

namespace welnoRen.UI.Web
{
	public class optingenerated : OptInOptOutBase
	{
		#region Designer generated Fields

		protected TextArea _txtHtml;

		protected PreviousButton _btnPrevious;
		protected OkButton _btnOk;

		protected string _sHtml;

		protected string _sNoteText;

		#endregion

		#region Events
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Any of the three values missing means the earlier steps did not finish.
			if(CurrentHtml == null || CurrentSubscribeRule == null || CurrentUnsubscribeRule == null)
			{
				try
				{
					// we keep all opt-in- and opt-out-values
					KeepOptInOptOutAndRedirect("optinoptout.aspx");
				}
				catch(ThreadAbortException)
				{
				}
				catch(Exception xcpt)
				{
					Common.RedirectError(xcpt);
				}
			}

			// we set notetext
			string sIncomingUrl = ProjectItemManager.BuildUrl("incoming", "incomingprocess.aspx", "tab", "process");
			string sIncomingRuleUrl = ProjectItemManager.BuildUrl("incoming", "incomingprocess.aspx", "tab", "process");

			// The format gets four values in order: link and subscribe rule, then link and
			// unsubscribe rule.
			_sNoteText = string.Format(Resource.GetString("MsgOptInOptOutRulesCreated"),
				sIncomingUrl, CurrentSubscribeRule,
				sIncomingRuleUrl, CurrentUnsubscribeRule);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);
			// OK leaves for the URL of the currently selected tab, and Previous goes back in the
			// browser history.
			_btnOk.Attributes.Add("href", ProjectItemManager.Current.Selected.Tabs.Selected.Url);
			_btnPrevious.Attributes.Add("href", "javascript:history.back();");
		}
		
		#endregion

		#region Properties

		public string NoteText
		{
			get
			{
				if(_sNoteText == null) return string.Empty;
				return _sNoteText;
			}
		}
		
		#endregion
	}
}
