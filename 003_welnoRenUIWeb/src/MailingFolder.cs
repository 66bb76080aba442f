/*
 * Builds a flat list of folders for the selected queues item, with each folder tagged by its
 * depth. The folder tree is walked depth-first, so each folder is followed by its subfolders.
 * FolderItem wraps one folder with its depth and exposes display values, a link URL and ready-made
 * HTML for binding.
 */
using System;
using System.Collections.Generic;
using System.Web;
using welnoRen.Model;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web {
	public class MailingFolder {
		private MailingFolder() {
		}

		public static MailingFolderItemCollection GetFolderList() {
			ProjectQueues obj = ProjectItemManager.Current.Selected as ProjectQueues;
			// When the selected item is a folder rather than queues, the queues are taken from its
			// root folder's parent.
			if(obj == null) obj = ((ProjectFolder)ProjectItemManager.Current.Selected).RootFolder.Parent as ProjectQueues;
			FolderCollection folders = obj.Folders;
			// The capacity covers only the top-level folders; the list grows as subfolders are
			// added.
			MailingFolderItemCollection list = new MailingFolderItemCollection(folders.Count);
			AddFoldersToList(folders, list, 0);
			return list;
		}

		private static void AddFoldersToList(FolderCollection folders, MailingFolderItemCollection list, int indent) {
			foreach(Folder folder in folders) {
				list.Add(new FolderItem(folder, indent));
				// For example, with A containing A1, followed by B, the list is A at depth 0, A1
				// at depth 1, then B at depth 0.
				AddFoldersToList(folder.Folders, list, indent+1);
			}
		}

		public struct FolderItem {
			public Folder folder;
			public int indent;

			public FolderItem(Folder folder, int indent) {
				this.folder = folder;
				this.indent = indent;
			}
			public long ID { get { return folder.ID; } }
			public string Caption { get { return folder.Name; } }
			public string Image { get { return Constants.Image.GetFolderIcon(folder); } }
			public string MessageCount { get { return folder.MessageCount.ToString("N0"); } }
			public string Size { get { return folder.Size.ToString(); } }
			public int Indent { get { return indent; } }
			public string URL { get { return ProjectItemManager.BuildUrl("folder", null, new string[] { "id", folder.ID.ToString() }); } }
			public string HTML {
				get {
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					if(Indent != 0)
						sb.AppendFormat("<img src=\"{0}\" style=\"padding-left:{1}px;\" />", Image, (Indent * 18));
					else
						sb.AppendFormat("<img src=\"{0}\">", Image);
					sb.AppendFormat(" <a href=\"{0}\">", URL);
					// Only the caption is HTML-encoded; the image path and the URL are inserted as
					// they are.
					sb.Append(System.Web.HttpUtility.HtmlEncode(Caption));
					sb.Append("</a>");
					return sb.ToString();
				}
			}
		}
	}

	public class MailingFolderItemCollection : List<MailingFolder.FolderItem> {
		public MailingFolderItemCollection() : base() { }
		public MailingFolderItemCollection(int capacity) : base(capacity) { }
		public MailingFolderItemCollection(IEnumerable<MailingFolder.FolderItem> collection) : base(collection) { }
	}
}
