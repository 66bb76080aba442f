/*
 * Adds a new filter to the filtering kept by ListFilteringBase, or replaces an existing one. The
 * filter query-string value picks the filter being edited through CurrentFilterIndex, where -1
 * means a new one. The properties below give the markup the selected field, relation and value.
 * Fields is read from the mailing's list manager for CurrentList and cached on the page instance.
 * On save, the chosen field, the relation type from a hidden input and, only when the relation
 * needs one, the value control's value form a Filter. Save and cancel both return to
 * listfiltering.aspx with the filtering kept.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{
    public partial class ListFilteringEdit : ListFilteringBase
    {
        protected HtmlInputHidden _ihRelation;
        protected ListBox _lstFields;
        protected ListBox _lstRelations;
        protected _constantvalue _usrValue;
        protected welnoRen.UI.Web.Controls.OkBar _sb;
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // Saving any filter switches filtering on.
            if (false == this.CurrentFiltering.Enabled)
            {
                this.CurrentFiltering.Enabled = true;
            }
            // The list box's selected index is used as an index into Fields, so the box must list
            // the fields in the order FieldItems yields them.
            Field field = this.Fields[this._lstFields.SelectedIndex];
            string sFieldName = field.Name;
            // The hidden input must hold a RelationType name; Enum.Parse throws on anything else.
            Relation relation = new Relation((RelationType)Enum.Parse(typeof(RelationType), this._ihRelation.Value));
            // Relations that need no value get a null value.
            FieldValue value = (relation.NeedValue) ? this._usrValue.Value : null;
            Filter filter = new Filter(sFieldName, field.Type, relation, value);
            // -1 appends the new filter; any other index overwrites the filter in that slot.
            int nFilterIndex = this.CurrentFilterIndex;
            if (-1 == nFilterIndex)
            {
                this.CurrentFiltering.Filters.Add(filter);
            }
            else
            {
                this.CurrentFiltering.Filters[nFilterIndex] = filter;
            }
            FilteringDirty = true; 
            KeepFilteringAndRedirect("listfiltering.aspx");
        }
        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.KeepFilteringAndRedirect("listfiltering.aspx");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this._sb.SaveButton.Click += new EventHandler(SaveButton_Click);
            this._sb.CancelButton.Click += new EventHandler(CancelButton_Click);
        }
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this._sb.RegisterControl(this._lstFields);
            this._sb.RegisterControl(this._lstRelations);
            ActivePlus.Web.Javascript.AppendToAttribute(this._lstFields, "onchange", "onFieldsChange()");
            ActivePlus.Web.Javascript.AppendToAttribute(this._lstRelations, "onchange", "onRelationsChange()");
        }

        Int32 CurrentFilterIndex
        {
            get
            {
                Int32 idx;
                // A missing or non-numeric value yields -1; e.g. ?filter=2 gives 2.
                if (!Int32.TryParse(Request.QueryString["filter"], out idx))
                    idx = -1;
                return idx;
            }
        }

        FieldCollection _oFields = null;
        private FieldCollection Fields
        {
            get
            {
                // The lookup runs once per page instance. On a failure _oFields stays null, so a
                // later read tries again.
                if (null == this._oFields)
                {
                    try
                    {
                        this._oFields = this.Mailing.ListManager.GetMilList(this.CurrentList).Fields;
                    }
                    catch (System.Threading.ThreadAbortException) {}
                    catch (Exception ex)
                    {
                        Common.RedirectError(ex);
                    }
                }
                return this._oFields;
            }
        }
        private Filter CurrentFilter
        {
            get
            {
                int nFilterIndex = CurrentFilterIndex;
                if (-1 == nFilterIndex)
                    return null;
                // An index outside Filters makes the list indexer throw.
                return this.CurrentFiltering.Filters[nFilterIndex];
            }
        }
        
        #region Properties
        protected string HeaderIcon
        {
            get
            {
                if (-1 == CurrentFilterIndex)
                    return welnoRen.UI.Web.Constants.Image.AddIcon;
                return welnoRen.UI.Web.Constants.Image.EditIcon;
            }
        }
        protected FieldValue FilterValue
        {
            get
            {
                Filter filter = this.CurrentFilter;
                return (null != filter) ? filter.Value : null;
            }
        }
        protected string FilterRelation
        {
            get
            {
                Filter filter = this.CurrentFilter;
                return (null != filter) ? filter.Relation.Type.ToString() : null;
            }
        }
        protected int SelectedFieldIndex
        {
            get
            {
                // Finds the edited filter's field by case-insensitive name. New filters, or names
                // with no match, fall back to index 0, the first field.
                Filter filter = this.CurrentFilter;
                if (null != filter)
                {
                    FieldCollection fieldCollection = this.Fields;
                    for (int nIndex = 0; nIndex < fieldCollection.Count; nIndex++)
                    {
                        if (0 == string.Compare(filter.Name, fieldCollection[nIndex].Name, true))
                        {
                            return nIndex;
                        }
                    }
                }
                return 0;
            }
        }
        #endregion

        #region ListItemCollections
        protected ListItemCollection FieldItems
        {
            get
            {
                ListItemCollection fl = new ListItemCollection();
                foreach (Field @field in Fields)
                {
                    // The item text is the field name and the item value is its WelnorenType.
                    fl.Add(new ListItem(@field.Name, @field.Type.WelnorenType));
                }
                return fl;
            }
        }

        #endregion
        /// <summary>
        /// Single-quoted, escaped data-type names in field order, joined by commas; e.g. two fields
        /// give 'X','Y'. The comma is added only before items after the first.
        /// </summary>
        protected string FieldTypeList
        {
            get
            {
	            StringBuilder sb = new StringBuilder();
	            foreach (Field @field in this.Fields)
	            {
		            if (0 < sb.Length)
		            {
			            sb.Append(',');
		            }
		            sb.AppendFormat("'{0}'", ActivePlus.Text.StringUtility.Escape(@field.Type.DataType.ToString(), "'"));
	            }
	            return sb.ToString();
            }
        }
        /// <summary>
        /// Flat pairs of quoted relation name and localized caption,
        /// 'Name1','Caption1','Name2','Caption2', with captions taken from the resource key
        /// "Relation" plus the name.
        /// </summary>
        protected string GetRelationList(EditDataType type)
        {
	        StringBuilder sb = new StringBuilder();
	        foreach (RelationType relation in Filter.GetSupportedRelations(type))
	        {
		        if (0 < sb.Length)
		        {
			        sb.Append(',');
		        }
		        sb.AppendFormat(
			        "'{0}','{1}'", 
			        ActivePlus.Text.StringUtility.Escape(relation.ToString(), "'"), 
			        ActivePlus.Text.StringUtility.Escape(welnoRen.Resources.Resource.GetString("Relation" + relation.ToString()), "'"));
	        }
	        return sb.ToString();
        }
    }
}
