/*
 * Builds a flat, ordered list of project tree rows, where each TreeItem renders its own indented
 * HTML. Page_Init walks the item tree from the root depth-first and descends only into expanded
 * items, so Nodes holds just the visible items, in display order. An item's expanded state comes
 * first from the expand or collapse query parameter, then from a session value keyed by item ID
 * and mailing, and finally from a default based on item type. Any item with a selected descendant
 * is forced open and recorded in the session.
 */
using System;
using System.Text;
using System.Web;
using System.Collections.Generic;

using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Summary description for _tree.
	/// </summary>
	public class ProjectTree : System.Web.UI.UserControl
	{
		//---------------------------------------------------------------------
		// properties
		//---------------------------------------------------------------------
		#region -- Properties --
		
		protected TreeItemList nodes = null;
		protected Mailing mailing = null;
		protected Repeater _rptTree;

		#endregion

		#region -- public classes --
		#region -- class TreeItem -------------------------------------------------

		public class TreeItem
		{
			/// <summary>
			/// Boxed bool that caches the expanded state; it is null until Expanded first computes
			/// it.
			/// </summary>
			internal ProjectItem      _oItem;
			internal object           _oExpanded;
			internal object           _oChildSel;
			protected string          _sUrl = null;

			internal TreeItem( ProjectItem item )
			{
				_oItem = item;
				_oExpanded = null;
				_oChildSel = null;
			}


			//-----------------------------------------------------------------
			// read only props
			//-----------------------------------------------------------------

			//--- HTML -----------------------------------

			private static readonly string SpaceFmt = "<img width=\"{0}\" height=\"0\" src=\"" + Constants.Image.BlankIcon + "\" alt=\"\" />";

			public string HTML
			{
				get
				{
					StringBuilder sb = new StringBuilder( 256 );
					if( _oItem.Children == null || _oItem.Children.Count == 0 )
					{
						// A leaf gets a spacer 16 px wider per level so it lines up with items
						// that show a toggle icon. For example, a leaf at indent 1 gets 32 px.
						sb.AppendFormat( SpaceFmt, ( Indent + 1 ) * 16 );
					}		
					else
					{
						bool exp = Expanded;
						// With a selected descendant, the toggle links to the item's own URL;
						// otherwise it reuses the current URL with expand and collapse removed, so
						// these parameters do not pile up.
						string url = _oItem.IsChildSelected() ? Url : Common.UrlRemoveParameters( HttpContext.Current.Request.RawUrl, new string[] { "expand", "collapse" } );
						sb.AppendFormat( SpaceFmt, Indent * 16 );
						sb.AppendFormat( "<a href=\"{0}&amp;{1}={2}\">",
							HttpUtility.HtmlAttributeEncode( url ),
							exp ? "collapse" : "expand",
							ActivePlus.Web.HttpUtility.UrlEncode( _oItem.ID ) );
						sb.AppendFormat( "<img border=\"0\" src=\"{0}\" alt=\"{1}\" /></a>",
							exp ? Constants.Image.CollapseIcon : Constants.Image.ExpandIcon,
							exp ? "-" : "+" );
					}
					sb.AppendFormat( "<img src=\"{0}\" alt=\"\" />", _oItem.Image );
					// The selected item gets class "sq" and all others get "q".
					if( _oItem.Selected )
						sb.AppendFormat( " <a href=\"{0}\" class=\"sq\"", HttpUtility.HtmlAttributeEncode( Url ) );
					else
						sb.AppendFormat( " <a href=\"{0}\" class=\"q\"", HttpUtility.HtmlAttributeEncode( Url ) );
					sb.AppendFormat( " title=\"{0}\"", ActivePlus.Web.HttpUtility.HtmlAttributeEncode( _oItem.Name ) );
					sb.Append( ">" );
					string sName = ActivePlus.Web.HttpUtility.HtmlEncode( _oItem.Name );
					sb.Append( sName );
					sb.Append( "</a>" );
					return sb.ToString();
				}
			}

			//--- Indent ---------------------------------
			
			public int Indent
			{
				get
				{
					// Starts at -1 and counts the parent links, so a direct child of the root has
					// indent 0.
					int nIndent = -1;
					for( ProjectItem c = _oItem; c.Parent != null; c = c.Parent )
						nIndent++;
					return nIndent;
				}
			}

			//--- URL ------------------------------------
			
			public string Url
			{
				get
				{
					if( _sUrl == null )
						_sUrl = _oItem.Tabs[ 0 ].Url;
					return _sUrl;
				}
			}

			//--- Expanded -------------------------------
			

			public bool Expanded
			{
				get
				{
					if( _oExpanded == null )
					{
						_oExpanded = GetExpandedState();
						// Opens an item that has a selected descendant and stores "yes" in the
						// session so it stays open.
						if( !(bool)_oExpanded && _oItem.IsChildSelected() )
						{
							HttpContext.Current.Session[ GetSessionItemId(_oItem.ID) ] = "yes";
							_oExpanded = true;
						}
					}
					return (bool)_oExpanded;
				}
			}

			protected bool GetExpandedState()
			{
				string id = _oItem.ID;
				string sessId = GetSessionItemId(id);
				// Items whose Children is null are never expanded.
				if( _oItem.Children == null )
					return false;
				
				string expand = HttpContext.Current.Request.QueryString[ "expand" ];
				// IDs are compared case-insensitively; when expand and collapse both name the
				// item, expand wins.
				if( expand != null && String.Compare( expand, id, true ) == 0 )
				{
					HttpContext.Current.Session[sessId] = "yes"; 
					return true;
				}

				string collapse = HttpContext.Current.Request.QueryString[ "collapse" ];
				if( collapse != null && String.Compare( collapse, id, true ) == 0 )
				{
					HttpContext.Current.Session[sessId] = "no";
					return false;
				}
				
				// we only look at the session if the expand or collapse commands are not present
				string curState = ( string )HttpContext.Current.Session[ sessId ];
				if( curState != null )
					return ( String.Compare( curState, "yes", true ) == 0 );
				
				// With no stored state, folder and preview items start collapsed and every other
				// type starts expanded.
				if( String.Compare( _oItem.Type, "folder", true ) == 0 ||
					 String.Compare( _oItem.Type, "preview", true ) == 0 )
					return false; // Don't expand folders
				else
					return true;
			}
		}
		#endregion

		#region -- class TreeItemList ---------------------------------

		public class TreeItemList : System.Collections.Generic.List<TreeItem>
		{
			// don't add anything to this class.  only use it as a typed array
		}

		#endregion

		#endregion



		protected TreeItemList Nodes
		{
			get
			{
				if( nodes == null )
				{
					nodes = new TreeItemList();
				}
				return nodes;
			}
			set
			{
				nodes = value;
			}
		}

		#region -- Page_Init --

		protected void Page_Init( object sender, System.EventArgs e )
		{
			// Hidden unless the client is the web client, but the tree is still built.
			this.Visible = welnoRenUIProcessor.Current.IsWebClient;

			try
			{
				ProjectItemManager man = ProjectItemManager.Current;
				AddProjectItems(man.Root);
			}
			catch( System.Threading.ThreadAbortException )
			{
			}
			catch( System.Exception exc )
			{
				Common.RedirectDefaultError( exc );
			}
		}

		/// <summary>
		/// unique key for a session variable for the expanded state of a ProjectTree item.
		/// </summary>
		private static string GetSessionItemId(string sItemId)
		{
			// The mailing's "mlg" query value is part of the key, so each mailing keeps its own
			// state. For example, item "a" with mlg "5" gives "Expanded:a&mlg=5".
			string sMlg = HttpContext.Current.Request.QueryString[ "mlg" ];
			return string.Format("Expanded:{0}&mlg={1}", sItemId, sMlg);
		}
		#endregion

		#region -- AddProjectItems --

		/// <summary>
		/// Each child is added before its own children, and the walk recurses only into expanded
		/// items.
		/// </summary>
		void AddProjectItems( ProjectItem parent )
		{
			foreach( ProjectItem item in parent.Children )
			{
				TreeItem childItem = new TreeItem( item );
				Nodes.Add( childItem );
				if( childItem.Expanded )
				{
					AddProjectItems( item );
				}
			}
		}
		#endregion
	}
}
