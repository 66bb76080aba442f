namespace welnoRen.UI.Web
{
    /// <summary>
    /// Provides a collection of project tree structure objects indexed by its position in the children hierarchy.
    /// </summary>
    public class ProjectItemList : System.Collections.Generic.List<ProjectItem>
    {
        /// <summary>
        /// Initializes a new instance of the ProjectItemList class.
        /// </summary>
        public ProjectItemList()
            : base()
        {
        }
    }
}
