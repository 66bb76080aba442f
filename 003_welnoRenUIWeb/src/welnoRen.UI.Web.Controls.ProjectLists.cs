/*
 * Gives callers static, per-request access to the receivers lists or black lists behind whichever
 * node ProjectItemManager.Current has selected. Each getter takes the selected node and, when it
 * is a ProjectList, tests its parent instead, then matches the node's type. Nothing is cached
 * here: every call goes back through the manager, which computes its own selection once per
 * request.
 */
namespace welnoRen.UI.Web
{
    /// <summary>
    /// Provides an empty class that represents the receivers lists and black lists of the current 
    /// mailing being manipulated.
    /// </summary>
    public abstract class ProjectLists : ProjectItem
    {
		/// <param name="parent">A <see cref="ProjectItem"/> that represents the parent of this item.</param>
        protected ProjectLists(ProjectItem parent)
            : base(parent)
        {
        }

        public static welnoRen.Model.ReceiversListCollection ReceiversLists
        {
            get
            {
                ProjectItem project = ProjectItemManager.Current.Selected;
                if (project is ProjectList)
                {
                    project = project.Parent;
                }
                if (project is ProjectReceiversLists)
                {
                    return ((ProjectReceiversLists)project).ReceiversLists;
                }

                // Null whenever the tested node is not a receivers-lists node, for example when a
                // black-lists node is selected.
                return null;
            }
        }

        public static welnoRen.Model.BlackListCollection BlackLists
        {
            get
            {
                ProjectItem project = ProjectItemManager.Current.Selected;
                if (project is ProjectList)
                {
                    project = project.Parent;
                }
                if (project is ProjectBlackLists)
                {
                    return ((ProjectBlackLists)project).BlackLists;
                }

                return null;
            }
        }

        public static welnoRen.Model.ListType ListType
        {
            get
            {
                ProjectItem project = ProjectItemManager.Current.Selected;
                if (project is ProjectList)
                {
                    project = project.Parent;
                }

                if (project is ProjectReceiversLists)
                {
                    return welnoRen.Model.ListType.Receivers;
                }

                if (project is ProjectBlackLists)
                {
                    return welnoRen.Model.ListType.Blacklists;
                }

                // Falls back to Receivers for any other node, so callers cannot tell a receivers
                // selection from no list node at all.
                return welnoRen.Model.ListType.Receivers;
            }
        }

        public static ProjectLists Selected
        {
            get
            {
                return ProjectItemManager.Current.Selected as ProjectLists;
            }
        }
    }
}
