/*
 * Lets the user add a column to the project's mailing list. It offers data types that depend on
 * the list's database provider, along with indexing choices and size, primary-key and required
 * inputs. On save it builds the column through the list's column factory. The recordset behind
 * List is loaded lazily once per request, and GetNewColumnName checks it for names already taken.
 * Save and Cancel are wired in Page_Init to the save bar buttons, and both end with a redirect to
 * list.aspx, while a failure during creation goes to the shared error page instead.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Threading;

namespace welnoRen.UI.Web
{
	public class listaddcolumn : welnoRen.UI.Web.Controls.ProjectPageBase
	{
		protected welnoRen.UI.Web.Controls.Header HdrAddColumn;

		protected welnoRen.UI.Web.Controls.HtmlEncoder _lblName;
		protected System.Web.UI.WebControls.TextBox _txtName;

		protected welnoRen.UI.Web.Controls.HtmlEncoder _lblDataType;
		protected System.Web.UI.WebControls.ListBox _lstDataType;

		protected welnoRen.UI.Web.Controls.HtmlEncoder _lblSize;
		protected System.Web.UI.WebControls.TextBox _txtSize;

		protected welnoRen.UI.Web.Controls.HtmlEncoder _lblIndexed;
		protected System.Web.UI.WebControls.ListBox _lstIndexed;

		protected System.Web.UI.WebControls.CheckBox _chkPrimaryKey;
		protected System.Web.UI.WebControls.CheckBox _chkRequired;

		protected welnoRen.UI.Web.Controls.SaveBar _sb;

		/// <summary>
		/// Cached recordset for the current request; null until List is first read.
		/// </summary>
		private welnoRen.Model.Recordset _oList = null;

		protected welnoRen.Model.Recordset List
		{
			get {
				// Loads the recordset only once per page instance; any failure other than a thread
				// abort is sent to the error page, and _oList then stays null.
				if(_oList == null)
				{
					try
					{
						_oList = this.Mailing.ListManager.GetMilList(this.ProjectList.MailingList);
					}
					catch(ThreadAbortException)
					{}
					catch(Exception ex)
					{
						welnoRen.UI.Web.Common.RedirectError(ex);
					}
				}

				return _oList;
			}
		}

		protected ListItemCollection DataTypes
		{
			get
			{
				// The provider named in the list's connection string decides the type set; the
				// match is an exact, case-sensitive comparison against two names.
				string strProvider = this.Mailing.DatabaseManager.GetConnnectionStringInfo(this.ProjectList.MailingList.ConnectionString).Provider;
				bool bIsAccess = String.Compare(strProvider, "ACCESS") == 0 || String.Compare(strProvider, "Ms Jet") == 0;

				ListItemCollection items = new ListItemCollection();
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeText"), 
					welnoRen.Model.ColumnDataType.Text.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeMemo"), 
					welnoRen.Model.ColumnDataType.Memo.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeDateTime"), 
					welnoRen.Model.ColumnDataType.DateTime.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeByte"), 
					welnoRen.Model.ColumnDataType.Byte.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeSmallInteger"), 
					welnoRen.Model.ColumnDataType.SmallInteger.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeInteger"), 
					welnoRen.Model.ColumnDataType.Integer.ToString()));

				// Access-type providers get AutoNumber instead of LongInteger; every other type is
				// offered for both, in the same order.
				if(!bIsAccess)
				{
					items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeLong"), 
						welnoRen.Model.ColumnDataType.LongInteger.ToString()));
				}

				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeDouble"), 
					welnoRen.Model.ColumnDataType.Double.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeReplicationID"), 
					welnoRen.Model.ColumnDataType.Guid.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeCurrency"), 
					welnoRen.Model.ColumnDataType.Currency.ToString()));

				if(bIsAccess)
				{
					items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeAutoNumber"), 
						welnoRen.Model.ColumnDataType.AutoNumber.ToString()));
				}

				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("DataTypeBoolean"), 
					welnoRen.Model.ColumnDataType.Boolean.ToString()));

				// Item values are enum names, so CreateColumn can turn the selection back into a
				// ColumnDataType with Enum.Parse.
				return items;
			}
		}
		
		protected ListItemCollection IndexingValues
		{
			get
			{
				// Values are ColumnIndexation names, parsed back into the enum in CreateColumn.
				ListItemCollection items = new ListItemCollection();
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("No"), 
					welnoRen.Model.ColumnIndexation.No.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("IndexWithDuplicates"), 
					welnoRen.Model.ColumnIndexation.Duplicates.ToString()));
				items.Add(new ListItem(welnoRen.Resources.Resource.GetString("IndexWithoutDuplicates"), 
					welnoRen.Model.ColumnIndexation.WithoutDuplicates.ToString()));

				return items;
			}
		}

		public override void DataBind()
		{
			base.DataBind ();

			// Defaults are set after base.DataBind so they win over anything the binding selected:
			// Text type and no index.
			_lstDataType.SelectedValue = welnoRen.Model.ColumnDataType.Text.ToString();
			_lstIndexed.SelectedValue = welnoRen.Model.ColumnIndexation.No.ToString();
		}

		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender (e);

			// Calls the client-side updateUI function whenever the chosen data type changes.
			this._lstDataType.Attributes["onchange"] = "javascript:updateUI();";

			this._txtName.Focus();
		}

		protected string GetNewColumnName()
		{
			string strRoot = welnoRen.Resources.Resource.GetString("LstAddColumnDefaultName");
			// The localized root name is returned as is when no field already uses it.
			if(!List.Fields.ContainsKey(strRoot))
			{
				return strRoot;
			}

			// The numbering starts at 1 because of the post-increment; with root R, if R and R (1)
			// exist, the loop tries R (1) and then R (2), and returns R (2).
			int n = 1;
			string str = string.Format("{0} ({1})", strRoot, n++);
			while(List.Fields.ContainsKey(str))
			{
				str = string.Format("{0} ({1})", strRoot, n++);
			}

			return str;
		}

		protected void Page_Init(object sender, System.EventArgs e)
		{
			// Handlers are attached during Init so they are in place before postback events are
			// raised.
			this._sb.SaveButton.Click +=new EventHandler(SaveButton_Click);
			this._sb.CancelButton.Click+=new EventHandler(CancelButton_Click);
		}

		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			this._sb.RegisterControl(this._txtName);
			this._sb.RegisterControl(this._lstDataType);
			this._sb.RegisterControl(this._txtSize);
			this._sb.RegisterControl(this._lstIndexed);
			this._sb.RegisterControl(this._chkPrimaryKey);
			this._sb.RegisterControl(this._chkRequired);
		}

		/// <summary>
		/// Redirect aborts the thread with ThreadAbortException, which is rethrown so a successful
		/// save is not reported as an error; real failures from CreateColumn go to the error page.
		/// </summary>
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				CreateColumn();
				Redirect();
			}
			catch(ThreadAbortException)
			{ throw; }
			catch(Exception ex)
			{
				welnoRen.UI.Web.Common.RedirectError(ex);
			}
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			Redirect();
		}

		private void Redirect()
		{
			// Response.Redirect ends the response here, so nothing after a call to Redirect runs.
			Response.Redirect(this.ProjectList.BuildUrl("list.aspx"));
		}

		private void CreateColumn()
		{
			welnoRen.Model.ListManager oListManager = this.Mailing.ListManager;
			// Locks the ListManager taken from Mailing so that requests locking the same instance
			// cannot reload and add columns at the same time; the finally block releases it even
			// when parsing or creation throws.
			System.Threading.Monitor.Enter(oListManager);
			try
			{
				welnoRen.Model.ColumnIndexation colInd = welnoRen.Model.ColumnIndexation.No;
				// An empty selection keeps indexing at No instead of failing in Enum.Parse.
				if (this._lstIndexed.SelectedValue.Length > 0)
				{
					colInd = (welnoRen.Model.ColumnIndexation) Enum.Parse(typeof (welnoRen.Model.ColumnIndexation), this._lstIndexed.SelectedValue);
				}

				// Mailing is reloaded inside the lock, before the column factory is used.
				this.Mailing.ForceReload();
				// The size must be an integer: empty or non-numeric text makes int.Parse throw,
				// and SaveButton_Click turns that into an error redirect.
				this.List.GetColumnFactory(this.ProjectList.MailingList).CreateColumn(this._txtName.Text, (welnoRen.Model.ColumnDataType)Enum.Parse(typeof(welnoRen.Model.ColumnDataType), this._lstDataType.SelectedValue), int.Parse(this._txtSize.Text), colInd, this._chkPrimaryKey.Checked, this._chkRequired.Checked);
			}
			finally
			{
				System.Threading.Monitor.Exit(oListManager);
			}
		}
	}
}
