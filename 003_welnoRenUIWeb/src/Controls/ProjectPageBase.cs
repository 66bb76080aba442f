/*
 * Abstract base of the project pages. It resolves the project item currently selected in
 * ProjectItemManager as the type a page needs, and gives lazy access to the current server,
 * mailing, account, accounts and security. Each getter looks its object up once per page instance
 * and caches it in a field. When the selected item isn't of the expected type, the getter
 * redirects to a page where such an item can be picked. Response.Redirect(url) ends the request
 * with a ThreadAbortException, which some derived pages catch around these reads.
 */
using System;
using DataModel = welnoRen.Model;
using PersistentData = welnoRen.PersistentData;
using WebUI = welnoRen.UI.Web;
using ActivePlus = ActivePlus;

namespace welnoRen.UI.Web.Controls
{
	public abstract class ProjectPageBase : WelnorenWebClientPage
	{
		#region Project Properties
		//ProjectList
		protected ProjectList ProjectList
		{
			get
			{
				if(_projectList == null)
				{
					// The `as` cast gives null for any other selected type instead of throwing,
					// which leads to the redirect below.
					_projectList = ProjectItemManager.Current.Selected as ProjectList;
					if(_projectList == null)
					{
                        // The comparison ignores case, so any casing of "blacklist" leads to the
                        // black lists page. Every other type goes to the receivers lists.
                        if (String.Compare(ProjectItemManager.SelectedType, "blacklist", true) == 0)
                            Response.Redirect(ProjectItemManager.BuildUrl("blacklists", "lists.aspx"));
                        else
						    Response.Redirect(ProjectItemManager.BuildUrl("receivers", "lists.aspx"));
					}
				}
				return _projectList;
			}
		}
		private ProjectReceiversLists _projectReceiversLists;
		private ProjectBlackLists _projectBlackLists;
		private ProjectList _projectList;
		private ProjectContent _projectContent;
		private ProjectContents _projectContents;
		private ProjectGlobal _projectGlobal;
		private ProjectTracking _projectTracking;
		private ProjectFolder _projectFolder;
		private ProjectRules _projectRules;
		private ProjectQueues _projectQueues;
		private ProjectPreview _projectPreview;
		
		//ProjectContents
		protected ProjectContents ProjectContents
		{
			get
			{
				if(_projectContents == null)
				{
					// ProjectContents and ProjectContent both fall back to contents.aspx when the
					// selection doesn't match.
					_projectContents = ProjectItemManager.Current.Selected as ProjectContents;
					if(_projectContents == null)
						Response.Redirect(ProjectItemManager.BuildUrl("contents", "contents.aspx"));
				}
				return _projectContents;
			}
		}
		
		//ProjectContent
		protected ProjectContent ProjectContent
		{
			get
			{
				if(_projectContent == null)
				{
					_projectContent = ProjectItemManager.Current.Selected as ProjectContent;
					if(_projectContent == null)
						Response.Redirect(ProjectItemManager.BuildUrl("contents", "contents.aspx"));
				}
				return _projectContent;
			}
		}

		//ProjectGlobal
		protected ProjectGlobal ProjectGlobal
		{
			get
			{
				if(_projectGlobal == null)
				{
					_projectGlobal = ProjectItemManager.Current.Selected as ProjectGlobal;
					if(_projectGlobal == null)
                        Response.Redirect(ProjectItemManager.BuildUrl("globalscript", "globalscript.aspx"));
				}
				return _projectGlobal;
			}
		}

		//ProjectTracking
		internal ProjectTracking ProjectTracking
		{
			get
			{
				if(_projectTracking == null)
				{
					_projectTracking = ProjectItemManager.Current.Selected as ProjectTracking;
					// Tracking, receivers lists, black lists, rules and queues all fall back to
					// project.aspx.
					if(_projectTracking == null)
						Response.Redirect(ProjectItemManager.BuildUrl("project", "project.aspx"));
				}
				return _projectTracking;
			}
		}
		
		//ProjectFolder
		protected ProjectFolder ProjectFolder
		{
			get
			{
				if(_projectFolder == null)
				{
					_projectFolder = ProjectItemManager.Current.Selected as ProjectFolder;
					if(_projectFolder == null)
						Response.Redirect(ProjectItemManager.BuildUrl("queues", "incomingqueues.aspx"));
				}
				return _projectFolder;
			}
		}

		//ProjectReceiversLists
		protected ProjectReceiversLists ProjectReceiversLists
		{
			get
			{
				if(_projectReceiversLists == null)
				{
					_projectReceiversLists = ProjectItemManager.Current.Selected as ProjectReceiversLists;
					if(_projectReceiversLists == null)
                        Response.Redirect(ProjectItemManager.BuildUrl("project", "project.aspx"));
				}
				return _projectReceiversLists;
			}
		}
		//ProjectBlackLists
		protected ProjectBlackLists ProjectBlackLists
		{
			get
			{
				if(_projectBlackLists == null)
				{
					_projectBlackLists = ProjectItemManager.Current.Selected as ProjectBlackLists;
					if(_projectBlackLists == null)
                        Response.Redirect(ProjectItemManager.BuildUrl("project", "project.aspx"));
				}
				return _projectBlackLists;
			}
		}
		//ProjectRules
		protected ProjectRules ProjectRules
		{
			get
			{
				if(_projectRules == null)
				{
					_projectRules = ProjectItemManager.Current.Selected as ProjectRules;
					if(_projectRules == null)
                        Response.Redirect(ProjectItemManager.BuildUrl("project", "project.aspx"));
				}
				return _projectRules;
			}
		}
		//ProjectQueues
		protected ProjectQueues ProjectQueues
		{
			get
			{
				if(_projectQueues == null)
				{
					_projectQueues = ProjectItemManager.Current.Selected as ProjectQueues;
					if(_projectQueues == null)
                        Response.Redirect(ProjectItemManager.BuildUrl("project", "project.aspx"));
				}
				return _projectQueues;
			}
		}

		//ProjectPreview
		protected ProjectPreview ProjectPreview
		{
			get
			{
				if(_projectPreview == null)
				{
					_projectPreview = ProjectItemManager.Current.Selected as ProjectPreview;
					if(_projectPreview == null)
					{
						// When something other than a preview is selected, the project tree is
						// searched from its root for a ProjectPreview. The page redirects only if
						// none exists.
						_projectPreview = ProjectItemManager.Current.Root.FindItem(typeof(ProjectPreview)) as ProjectPreview;
						if(_projectPreview == null)
                            Response.Redirect(ProjectItemManager.BuildUrl("project", "project.aspx"));
					}
				}
				return _projectPreview;
			}
		}

		private DataModel.Server _server;
		private DataModel.Mailing _mailing;
		private DataModel.Security security;
		private DataModel.AccountDictionary _accounts;
		private DataModel.Account _account;
		public DataModel.Server WelnorenServer
		{
			get
			{
				if(_server == null)
				{
					// Server, mailing and account come from Common and are kept for the rest of
					// this page's life.
					_server = Common.GetCurrentServer();
				}
				return _server;
			}
		}
		public DataModel.Mailing Mailing
		{
			get
			{
				if(_mailing == null)
				{
					_mailing = Common.GetCurrentMailing();
				}
				return _mailing;
			}
		}
		protected DataModel.Security Security
		{
			get
			{
				if(security == null)
				{
					// Goes through Mailing.Account, not through the Account property below, so
					// reading Security also loads Mailing.
					security = Mailing.Account.Security;
				}
				return security;
			}
		}

		protected DataModel.AccountDictionary Accounts
		{
			get
			{
				if(_accounts == null)
				{
					// Read from WelnorenServer, so the first read also loads the server.
					_accounts = WelnorenServer.Accounts;
				}
				return _accounts;
			}
		}

		protected DataModel.Account Account
		{
			get
			{
				if(_account == null)
				{
					_account = Common.GetCurrentAccount();
				}
				return _account;
			}
		}
        #endregion
    }
}
