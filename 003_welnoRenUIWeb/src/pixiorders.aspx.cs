/*
 * Order-filter step of the Pixi data-source wizard, between the items and customers pages. It
 * covers order status, last ship date (either a from/to interval or a relation with a number of
 * days) and payment type. The status and payment-type lists come from Pixi service calls and are
 * cached per page instance. Next validates the input, copies it into the PixiDataSource on
 * CurrentContainer and moves on; Previous copies without validating and goes back.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{

	public class pixiorders : DataSourceWizardBase
	{
		private DataTable _statusValues;
		private ListItemCollection _shipDateRelations;
		private DataTable _paymentTypeValues;

		protected System.Web.UI.WebControls.CheckBox		_chkStatus;
		protected System.Web.UI.WebControls.DropDownList	_ddlStatusValues;
		protected System.Web.UI.WebControls.CheckBox		_chkLastShipDate;
		protected System.Web.UI.WebControls.RadioButton		_rbShipDateInterval;
		protected CalendarPopup _clpShipDateFrom;
		protected CalendarPopup _clpShipDateTo;
		protected System.Web.UI.WebControls.RadioButton		_rbShipDateRelative;
		protected System.Web.UI.WebControls.DropDownList	_ddlShipDateRelation;
		protected System.Web.UI.WebControls.TextBox			_txtShipDateDays;
		protected System.Web.UI.WebControls.CheckBox		_chkPaymentType;
		protected System.Web.UI.WebControls.DropDownList	_ddlPaymentTypeValue;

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
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiItemsUrl();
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
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiOrdersUrl();
				CurrentContainer.NextPage = GetDataSourceWizardPixiCustomersUrl();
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
		/// The days field must parse as an unsigned integer even when the interval option or no
		/// ship-date filter is chosen; empty text fails.
		/// </summary>
		void ValidateVariables()
		{
			uint n;
			if (!uint.TryParse(_txtShipDateDays.Text, out n))
				throw new ApplicationException(Resource.GetString("ErrInvalidPixiOrderShipDateDays"));
		}

		void SetSessionVariables()
		{
			uint shipDateDays = 0;
			// TryParse leaves 0 on failure, so going Previous with bad text stores 0 days.
			uint.TryParse(_txtShipDateDays.Text, out shipDateDays);

			DataSource.OrderStatus = _chkStatus.Checked;
			DataSource.OrderStatusValue = _ddlStatusValues.SelectedValue;
			DataSource.OrderLastShipDate = _chkLastShipDate.Checked;
			// The date type is Interval only when that radio button is checked; otherwise it is
			// Relative.
			DataSource.OrderLastShipDateType = _rbShipDateInterval.Checked ? PixiDataSource.ShipDateType.Interval : PixiDataSource.ShipDateType.Relative;
			// Interval dates and relative settings are both stored whatever type is chosen, so
			// switching back keeps the earlier entries.
			DataSource.OrderLastShipDateFrom = _clpShipDateFrom.SelectedDate;
			DataSource.OrderLastShipDateTo = _clpShipDateTo.SelectedDate;
			DataSource.OrderLastShipDateRelation = (PixiDataSource.ShipDateRelation) Int32.Parse(_ddlShipDateRelation.SelectedValue);
			DataSource.OrderLastShipDateDays = shipDateDays;
			DataSource.OrderPaymentType = _chkPaymentType.Checked;
			DataSource.OrderPaymentTypeValue = _ddlPaymentTypeValue.SelectedValue;
		}

		#region Protected Properties

		protected PixiDataSource DataSource { get { return CurrentContainer.PixiDatasource; } }
		/// <summary>
		/// Lazy: the SOAP call runs once per page instance, and the first table of the returned
		/// DataSet is kept. A failing call throws from the getter.
		/// </summary>
		protected DataTable StatusValues {
			get {
				if (_statusValues == null){
					DataSet dset = welnoRen.Model.Soap.GetDataSetFromXml (DataSource.GetSoapObject().Call ("pixiWelnorenGetOrderStates"));
					_statusValues = dset.Tables[0];
				}
				return _statusValues;
			}
		}
		/// <summary>
		/// Built once per page instance; each value is the enum's integer as a string, which
		/// SetSessionVariables casts back.
		/// </summary>
		protected ListItemCollection ShipDateRelations {
			get {
				if (_shipDateRelations == null){
					_shipDateRelations = new ListItemCollection ();
					_shipDateRelations.Add (new ListItem (Resource.GetString ("DatasourceWzdPixiShipDateRelationOlderThan"), ((int)PixiDataSource.ShipDateRelation.OlderThan).ToString ()));
					_shipDateRelations.Add (new ListItem (Resource.GetString ("DatasourceWzdPixiShipDateRelationEqualTo"), ((int)PixiDataSource.ShipDateRelation.EqualTo).ToString ()));
					_shipDateRelations.Add (new ListItem (Resource.GetString ("DatasourceWzdPixiShipDateRelationLessThan"), ((int)PixiDataSource.ShipDateRelation.LessThan).ToString ()));
				}
				return _shipDateRelations;
			}
		}
		/// <summary>
		/// Same lazy single-call pattern as StatusValues, using the payment-types call.
		/// </summary>
		protected DataTable PaymentTypeValues {
			get {
				if (_paymentTypeValues == null){
					DataSet dset = welnoRen.Model.Soap.GetDataSetFromXml (DataSource.GetSoapObject().Call ("pixiWelnorenGetPaymentTypes"));
					_paymentTypeValues = dset.Tables[0];
				}
				return _paymentTypeValues;
			}
		}

		#endregion Protected Properties
	}
}
