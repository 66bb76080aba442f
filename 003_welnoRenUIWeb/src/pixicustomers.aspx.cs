/*
 * Customer-filter step of the Pixi data-source wizard. It copies the turnover, returns, blocked
 * and open-order options into the PixiDataSource shared through CurrentContainer. Next validates
 * the input, copies it, refreshes the database info when the connection string changed, and moves
 * on to the data page; Previous copies without validating and returns to the orders page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Resources;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web
{

	public class pixicustomers : DataSourceWizardBase
	{
		private ListItemCollection _turnoverRelations;

		protected System.Web.UI.WebControls.CheckBox		_chkTurnover;
		protected System.Web.UI.WebControls.DropDownList	_ddlTurnoverRelation;
		protected System.Web.UI.WebControls.TextBox			_txtTurnoverValue;
		protected System.Web.UI.WebControls.CheckBox		_chkNoReturns;
		protected System.Web.UI.WebControls.CheckBox		_chkNotBlocked;
		protected System.Web.UI.WebControls.CheckBox		_chkNoOpenOrders;

		#region Page

		protected void Page_Load (object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Previous always tries to go back. If copying the values fails, the exception is dropped
		/// and MovePrevious runs anyway.
		/// </summary>
		protected void _btPrevious_Click (object sender, System.EventArgs e)
		{
			try
			{
				SetSessionVariables();
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiOrdersUrl();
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
		protected void _btNext_Click (object sender, System.EventArgs e)
		{
			try
			{
				// Validation runs before anything is copied, so a bad turnover value leaves the
				// data source unchanged.
				ValidateVariables();
				SetSessionVariables();
				SaveConnectString();
				CurrentContainer.PreviousPage = GetDataSourceWizardPixiCustomersUrl();
				CurrentContainer.NextPage = GetDataSourceWizardDataUrl();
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

		/// <summary>
		/// The turnover value must parse as an unsigned integer even when the turnover checkbox is
		/// off; empty text or "-5" both fail.
		/// </summary>
		void ValidateVariables()
		{
			uint n;
			if (!uint.TryParse(_txtTurnoverValue.Text, out n))
				throw new ApplicationException(Resource.GetString("ErrInvalidPixiCustomerTurnoverValue"));
		}

		void SetSessionVariables()
		{
			uint turnoverValue = 0;
			// TryParse leaves 0 on failure, so going Previous with bad text stores 0.
			uint.TryParse(_txtTurnoverValue.Text, out turnoverValue);

			DataSource.CustomerTurnover = _chkTurnover.Checked;
			// The selected value is the enum's integer as text, as produced by TurnoverRelations.
			DataSource.CustomerTurnoverRelation = (PixiDataSource.TurnoverRelation) Int32.Parse(_ddlTurnoverRelation.SelectedValue);
			DataSource.CustomerTurnoverValue = turnoverValue;
			DataSource.CustomerNoReturns = _chkNoReturns.Checked;
			DataSource.CustomerNotBlocked = _chkNotBlocked.Checked;
			DataSource.CustomerNoOpenOrders = _chkNoOpenOrders.Checked;
		}

		/// <summary>
		/// The database info is fetched again only when the connection string built from the
		/// filters differs from the container's current one.
		/// </summary>
		void SaveConnectString()
		{
			string newConnectString = DataSource.GetConnectionString();
			if (CurrentContainer.ConnectionString != newConnectString)
				CurrentContainer.Database = Mailing.DatabaseManager.GetDatabaseInfo (newConnectString, DataSource.Password, false);
		}

		#endregion Page

		#region Protected Properties

		protected PixiDataSource DataSource { get { return CurrentContainer.PixiDatasource; } }
		/// <summary>
		/// Built once per page instance. Each item value is the enum's integer as a string, which
		/// SetSessionVariables casts back.
		/// </summary>
		protected ListItemCollection TurnoverRelations{ 
			get {
				if (_turnoverRelations == null){
					_turnoverRelations = new ListItemCollection ();
					_turnoverRelations.Add (new ListItem (Resource.GetString ("DatasourceWzdPixiTurnoverRelationMoreThan"), ((int)PixiDataSource.TurnoverRelation.MoreThan).ToString ()));
					_turnoverRelations.Add (new ListItem (Resource.GetString ("DatasourceWzdPixiTurnoverRelationEqualTo"), ((int)PixiDataSource.TurnoverRelation.EqualTo).ToString ()));
					_turnoverRelations.Add (new ListItem (Resource.GetString ("DatasourceWzdPixiTurnoverRelationLessThan"), ((int)PixiDataSource.TurnoverRelation.LessThan).ToString ()));
				}
				return _turnoverRelations;
			}
		}


		#endregion Protected Properties

	}

}
