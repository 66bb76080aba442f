using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;
using ActivePlus.Web;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// Control used to display a column in a report with links that permit sorting.
    /// </summary>
    public abstract class SortLink : HtmlDiv
    {
        private string columnName;
        private string text;
        private bool sortable;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortLink"/> class.
        /// </summary>
        protected SortLink()
        {
            Style.Add(HtmlTextWriterStyle.WhiteSpace, "nowrap");
            Style.Add(HtmlTextWriterStyle.Margin, "0.5em 0px 0.5em 0px");
            sortable = true;
        }

        /// <summary>
        /// Gets or sets the name of the column to map into sort expression.
        /// </summary>
        public string Column
        {
            get { return columnName; }
            set { columnName = value; }
        }
        /// <summary>
        /// Alternative column name text in the header.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this column is sortable.
        /// </summary>
        /// <value><c>true</c> if sortable; otherwise, <c>false</c>.</value>
        public virtual bool Sortable
        {
            get { return sortable; }
            set { sortable = value;  }
        }

        //--

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            // Checked after the base bind so that a databound Column expression has been evaluated
            // first.
            if (Column == null)
            {
                throw new ApplicationException("Column property must be specified.");
            }
        }

        //--

        /// <summary>
        /// Notifies server controls that use composition-based implementation to create any child controls
        /// they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();

            if (Sortable)
            {
                // The header shows Text if it is set, otherwise Column, HTML-encoded.
                string title = ActivePlus.Web.Controls.HtmlEncoder.Enc(String.IsNullOrEmpty(Text) ? Column : Text, false);

                HyperLink oLink = new HyperLink();
                oLink.Text = title;
                // The link reloads the current item with sort=column and the order computed for
                // the next click.
                oLink.NavigateUrl = ProjectItemManager.Current.Selected.BuildUrl(".", new string[] { "sort", HttpUtility.UrlEncode(Column), "order", GetOrderValue(Column) });
                oLink.ToolTip = Resource.GetString("ClickToSortLbl");
                Controls.Add(oLink);
                
                Image deltaImage = GetDeltaImage(Column);
                if (deltaImage != null)
                {
                    Controls.Add(new HtmlWhitespace());
                    Controls.Add(deltaImage);
                }
            }
            else
            {
                // A header that cannot be sorted always shows the column name, even when Text is
                // set.
                Controls.Add(new HtmlEncoder(Column, true));
            }
        }

        /// <summary>
        /// Gets the delta image.
        /// </summary>
        /// <returns></returns>
        protected abstract Image GetDeltaImage(string field);

        /// <summary>
        /// Gets the value of the order querystring parameter.
        /// </summary>
        /// <returns></returns>
        protected abstract string GetOrderValue(string field);
    }

    /// <summary>
    /// Control used to display a column in a report with links that permit sorting.
    /// </summary>
    public class ListSortLink : SortLink
    {
        private List _oList;

        /// <summary>
        /// Gets or sets the mailing list's column.
        /// </summary>
        public List List
        {
            get { return _oList; }
            set { _oList = value; }
        }
        /// <summary>
        /// Gets a value indicating whether this column is sortable.
        /// </summary>
        /// <value><c>true</c> if sortable; otherwise, <c>false</c>.</value>
        public override bool Sortable
        {
            // Reads List, so it throws if List is null; it can be reached before the null check in
            // DataBind.
            get { return base.Sortable && List.IsSortable; }
        }

        //--

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            if (List == null)
            {
                throw new ApplicationException("List property must be specified.");
            }
        }

        //--

        /// <summary>
        /// Notifies server controls that use composition-based implementation to create any child controls
        /// they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            // The email, SMS or name icon is added before the base link, so it appears to the left
            // of the header.
            Image specialField = GetSpecialFieldImage(Column);

            if (specialField != null)
            {
                Controls.Add(specialField);
                Controls.Add(new HtmlWhitespace());
            }

            base.CreateChildControls();
        }

        //--

        /// <summary>
        /// Determines the image corresponding to the column name (if exists).
        /// </summary>
        /// <returns>The <c>Image</c> object representing the image to use, or a <c>null</c> if no special image
        /// corresponds to the <c>fieldName</c>.</returns>
        protected Image GetSpecialFieldImage(string fieldName)
        {
            // Columns are matched by name ignoring case; the email column is checked first, then
            // SMS, then first and last name.
            if (String.IsNullOrEmpty(fieldName))
                return null;

            string imageUrl = null, altText = null;
            if (List.EmailColumn != null &&
                String.Compare(fieldName, List.EmailColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                imageUrl = Constants.Image.MessageIcon;
                altText = Resource.GetString("EmailFieldTitle");
            }
            else if (List.SmsColumn != null &&
                String.Compare(fieldName, List.SmsColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                imageUrl = Constants.Image.SmsIcon;
                altText = Resource.GetString("SmsFieldTitle");
            }
            else if (List is ReceiversList)
            {
                ReceiversList rl = (ReceiversList) List;
                if (String.Compare(fieldName, rl.FirstNameColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    imageUrl = Constants.Image.FirstNameIcon;
                    altText = Resource.GetString("FirstNameFieldTitle");
                }
                else if (String.Compare(fieldName, rl.LastNameColumn.Name, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    imageUrl = Constants.Image.LastNameIcon;
                    altText = Resource.GetString("LastNameFieldTitle");
                }
            }

            return imageUrl == null ? null : new Image { ImageUrl = imageUrl, ToolTip = altText };
        }

        /// <summary>
        /// Gets the delta image (actually, the ascending/descending sort chevron).
        /// </summary>
        /// <returns>The image to render besides the column name.</returns>
        protected override Image GetDeltaImage(string field)
        {
            if (System.Web.HttpContext.Current == null)
            {
                return null;
            }
            System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            string sortColumnName = System.Web.HttpUtility.UrlDecode(request.QueryString["sort"]);

            if (String.IsNullOrEmpty(sortColumnName))
            {
                return null;
            }

            // The chevron only appears on the column named in the "sort" query parameter, compared
            // ignoring case.
            if (String.Compare(sortColumnName, field, true) != 0)
            {
                return null;
            }

            // request["order"] also searches form, cookie and server variables, not just the query
            // string.
            string imageUrl = String.Compare(request["order"], "desc", true) == 0
                ? Constants.Image.SortDescendingIcon
                : Constants.Image.SortAscendingIcon;
            return new Image { ImageUrl = imageUrl };
        }
        /// <summary>
        /// Clicking the sorted column switches between ascending and descending; any other column
        /// starts at "asc".
        /// </summary>
        protected override string GetOrderValue(string field)
        {
            if (System.Web.HttpContext.Current == null)
            {
                return "asc";
            }
            System.Web.HttpRequest request = System.Web.HttpContext.Current.Request;
            string sortColumnName = System.Web.HttpUtility.UrlDecode(request.QueryString["sort"]);
            if (String.IsNullOrEmpty(sortColumnName))
                return "asc";
            if (String.Compare(sortColumnName, field, true) != 0)
                return "asc";
            if (String.Compare(request["order"], "desc", true) == 0)
                return "asc";
            return "desc";
        }
    }

    //--

    /// <summary>
    /// Control used to display a column in a report with links that permit sorting.
    /// </summary>
    public class FolderSortLink : SortLink
    {
        private readonly ProjectFolder _projectFolder;

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderSortLink"/> class.
        /// </summary>
        public FolderSortLink()
        {
            // The constructor casts the selected project item and throws if it is not a
            // ProjectFolder.
            _projectFolder = (ProjectFolder) ProjectItemManager.Current.Selected;
        }

        /// <summary>
        /// Gets the order value for the given field.
        /// </summary>
        /// <param name="field">The field name.</param>
        protected override string GetOrderValue(string field)
        {
            // Is the one currently sorted?
            if (String.Compare(_projectFolder.SortColumn.ToString(), field, true) != 0)
                return null;

            // null is returned for columns that are not sorted, so their links carry an empty
            // order value.
            return _projectFolder.SortDesc ? "asc" : "desc";
        }

        /// <summary>
        /// Gets the image (if any) of the delta field.
        /// </summary>
        /// <param name="field">The field name.</param>
        protected override Image GetDeltaImage(string field)
        {
            // Is the one currently sorted?
            if (String.Compare(_projectFolder.SortColumn.ToString(), field, true) != 0)
                return null;

            return new Image { ImageUrl = _projectFolder.SortDesc ? Constants.Image.SortDescendingIcon : Constants.Image.SortAscendingIcon };
        }
    }
}
