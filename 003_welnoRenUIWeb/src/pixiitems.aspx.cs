/*
 * Item-filter step of the Pixi data-source wizard, between the login and orders pages. Name and
 * number filters take a relation (Is or Contains) and text; category and supplier filters take a
 * value from lists fetched from the Pixi service. Next validates the input, copies it into the
 * PixiDataSource on CurrentContainer and moves to the orders page; Previous copies without
 * validating and returns to the login page.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{

    public class pixiitems : DataSourceWizardBase
    {
        private ListItemCollection _nameRelations;
        private DataTable _categoryValues;
        private DataTable _supplierValues;

		protected System.Web.UI.WebControls.CheckBox		_chkName;
		protected System.Web.UI.WebControls.DropDownList	_ddlNameRelation;
		protected System.Web.UI.WebControls.TextBox			_txtNameValue;
		protected System.Web.UI.WebControls.CheckBox		_chkNumber;
		protected System.Web.UI.WebControls.DropDownList	_ddlNumberRelation;
		protected System.Web.UI.WebControls.TextBox			_txtNumberValue;
		protected System.Web.UI.WebControls.CheckBox		_chkCategory;
		protected System.Web.UI.WebControls.DropDownList	_ddlCategoryValues;
		protected System.Web.UI.WebControls.CheckBox		_chkSupplier;
		protected System.Web.UI.WebControls.DropDownList	_ddlSupplierValues;

		#region Events

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// On any failure while copying the values, the page still moves back.
		/// </summary>
		protected void _btPrevious_Click(object sender, System.EventArgs e)
		{
			try
			{
				SetSessionVariables();
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiLoginUrl();
				MovePrevious();
			}
			catch (System.Threading.ThreadAbortException) // just a Redirect()
			{
			}
			catch (Exception)
			{
				MovePrevious();
			}
		}
		protected void _btNext_Click(object sender, System.EventArgs e)
		{
			try
			{
				ValidateVariables();
				SetSessionVariables();
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiItemsUrl();
				CurrentContainer.NextPage = GetDataSourceWizardPixiOrdersUrl();
				MoveNext();
			}
			catch (System.Threading.ThreadAbortException) // just a Redirect()
			{
			}
			catch (Exception ex)
			{
				RedirectError(ex, false);
			}
		}
		#endregion Events

		/// <summary>
		/// Text is required only when its checkbox is ticked. Whitespace-only text counts as empty
		/// because it is trimmed first.
		/// </summary>
		void ValidateVariables()
		{
			if (_chkName.Checked && _txtNameValue.Text.Trim() == string.Empty)
				throw new ApplicationException(Resource.GetString("ErrEmptyPixiItemName"));
			if (_chkNumber.Checked && _txtNumberValue.Text.Trim() == string.Empty)
				throw new ApplicationException(Resource.GetString("ErrEmptyPixiItemNumber"));
		}

		void SetSessionVariables ()
		{
			// Each filter's value is stored even when its checkbox is off, so it survives toggling
			// the checkbox back on.
			DataSource.ItemName = _chkName.Checked;
			DataSource.ItemNameRelation = (PixiDataSource.ItemRelation) Int32.Parse(_ddlNameRelation.SelectedValue);
			DataSource.ItemNameValue = _txtNameValue.Text.Trim();
			DataSource.ItemNumber = _chkNumber.Checked;
			DataSource.ItemNumberRelation = (PixiDataSource.ItemRelation) Int32.Parse(_ddlNumberRelation.SelectedValue);
			DataSource.ItemNumberValue = _txtNumberValue.Text.Trim();
			DataSource.ItemCategory = _chkCategory.Checked;
			DataSource.ItemCategoryValue = _ddlCategoryValues.SelectedValue;
			DataSource.ItemSupplier = _chkSupplier.Checked;
			DataSource.ItemSupplierValue = _ddlSupplierValues.SelectedValue;
		}

		#region Protected Properties

		protected PixiDataSource DataSource { get { return CurrentContainer.PixiDatasource; } }
		protected ListItemCollection NameRelations { 
			get {
				if (_nameRelations == null){
					_nameRelations = new ListItemCollection ();
					_nameRelations.Add (new ListItem (Resource.GetString ("RelationIs"), ((int)PixiDataSource.ItemRelation.Is).ToString ()));
					_nameRelations.Add (new ListItem (Resource.GetString ("RelationContains"), ((int)PixiDataSource.ItemRelation.Contains).ToString ()));
				}
				return _nameRelations;
			}
		}
		/// <summary>
		/// Number filters offer the same Is/Contains choices and return the very same collection
		/// instance.
		/// </summary>
		protected ListItemCollection NumberRelations { get { return NameRelations; } }

		/// <summary>
		/// The SOAP call runs on first access only, and the first table of the returned DataSet is
		/// kept for the life of the page instance. A failed call throws from the getter.
		/// </summary>
		protected DataTable CategoryValues {
			get {
				if (_categoryValues == null){
					DataSet dset = welnoRen.Model.Soap.GetDataSetFromXml (DataSource.GetSoapObject().Call ("pixiWelnorenGetItemCategories"));
					_categoryValues = dset.Tables[0];
				}
				return _categoryValues;
			}
		}
		/// <summary>
		/// Same lazy single-call pattern as CategoryValues, using the suppliers call.
		/// </summary>
		protected DataTable SupplierValues {
			get {
				if (_supplierValues == null){
					DataSet dset = welnoRen.Model.Soap.GetDataSetFromXml (DataSource.GetSoapObject().Call ("pixiGetSuppliers"));
					_supplierValues = dset.Tables[0];
				}
				return _supplierValues;
			}
		}

		#endregion Protected Properties

	}

}
