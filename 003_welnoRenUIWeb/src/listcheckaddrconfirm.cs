/*
 * Runs the second wizard step. It shows the rows at Positions as a table, read-only unless manual
 * editing was chosen, and on Save applies the chosen action to each of those rows before moving on
 * to listcheckaddrcongrats.aspx. Page_Load rebuilds the table on every request, postbacks
 * included. _btSave_Click reads the edited values back from those dynamically created DataControls
 * by row and cell position. Row failures raised as COM exceptions are collected in Errors instead
 * of stopping the run.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ActivePlus.Text;
using ActivePlus.Web.Controls;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web
{
	public class listcheckaddrconfirm : welnoRen.UI.Web.Controls.ListCheckAddrBase
	{
		protected System.Web.UI.WebControls.Table _tbl;

		protected welnoRen.UI.Web.Controls.PreviousButton _btPrevious;
		protected welnoRen.UI.Web.Controls.SaveButton _btSave;
		protected welnoRen.UI.Web.Controls.CancelButton _btCancel;

		protected const string DataControlID = "v";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// If there is nothing to confirm on the first visit, the user goes straight to the
				// summary page.
				if(!IsPostBack && (Positions.Count == 0))
				{
					this.KeepAndRedirect(this.ProjectList.BuildUrl("listcheckaddrcongrats.aspx"));
				}

				//Get Data
				DataTable dt = ListTable;

				//Add Data Header
				TableRow header = new TableRow();
				// Header cells hold HTML-encoded column names; this row sits at index 0 of _tbl.
				foreach(DataColumn col in dt.Columns)
				{
					TableCell th = new TableHeaderCell();
					th.Text = HttpUtility.HtmlEncode(col.ColumnName);
					header.Cells.Add(th);
				}
				_tbl.Rows.Add(header);

				//Add Data
				for(int i = 0; i < dt.Rows.Count; ++i)
				{
					DataRow row = dt.Rows[i];

					TableRow rowCtrl = new TableRow();
					{
						// Even rows get rptitem and odd rows rptaltitem.
						rowCtrl.CssClass = (i%2 == 0)?"rptitem":"rptaltitem";

						for(int j = 0; j < row.Table.Columns.Count; ++j)
						{
							welnoRen.UI.Web.Controls.DataControl dc = new welnoRen.UI.Web.Controls.DataControl();
							dc.MailingList = this.ProjectList.MailingList;

							// Column j is paired with Fields[j], so ListTable must list its
							// columns in the same order as Fields.
							Field field = this.Fields[j];
							dc.DataSource = field;
							// Only manual mode leaves non-read-only fields editable.
							dc.ReadOnly = field.ReadOnly || (this._verifyAction != VerifyAction.Manual);
							dc.DataSourceValue = row.ItemArray[j];

							TableCell cell = new TableCell();
							{
								cell.Controls.Add(dc);

								//Show what the new value will be if
								//user chooses to update field
								if(_verifyAction == VerifyAction.UpdateField && field.Name == _updateField)
								{
									HtmlSpan span = new HtmlSpan();
									span.Attributes["class"] = "valueFieldPreview";

									welnoRen.UI.Web.Controls.HtmlEncoder updLit = new welnoRen.UI.Web.Controls.HtmlEncoder();
									updLit.Text = String.Format(
										Resource.GetString("LstCheckAddrConfirmUpdFieldFmt"),
										_updateFieldValue.ToString());

									span.Controls.Add(new HtmlWhitespace());
									span.Controls.Add(updLit);

									cell.Controls.Add(span);
								}
								rowCtrl.Cells.Add(cell);
							}
						}

						_tbl.Rows.Add(rowCtrl);
					}
				}
			}
			catch(ThreadAbortException)
			{ throw; }
			catch(Exception ex)
			{
				this.KeepAndRedirect(ex);
			}
		}

		protected void _btPrevious_Click(object sender, System.EventArgs e)
		{
			this.KeepAndRedirect(this.ProjectList.BuildUrl("listcheckaddr.aspx"));
		}

		protected void _btSave_Click(object sender, System.EventArgs e)
		{
			// Each branch moves the recordset to every stored position in turn; a COMException at
			// one row is logged with that position and the loop goes on, while other exceptions
			// propagate.
			if(_verifyAction == VerifyAction.Delete)
			{
				foreach(int i in Positions)
				{
					try
					{
						List.Position = i;
						List.Delete();
					}
					catch(System.Runtime.InteropServices.COMException ex)
					{
						Errors.Add(new ListExceptionLogLine(ex, i, ex.Message));
					}
				}

				// The recordset is reloaded after the deletions.
				_recordset = Mailing.ListManager.RefreshList(this.ProjectList.MailingList);
			}
			else if(_verifyAction == VerifyAction.UpdateField)
			{
				// Positions are put in ascending order before updating.
				Positions.Sort();

				foreach(int i in Positions)
				{
					try
					{
						List.Position = i;
						List.Fields[_updateField].Value = _updateFieldValue;
						List.Update();
					}
					catch(System.Runtime.InteropServices.COMException ex)
					{
						Errors.Add(new ListExceptionLogLine(ex, i, ex.Message));
					}
				}
			}
			else if(_verifyAction == VerifyAction.Manual)
			{
				// Table row i is matched to the i-th position, in the order the rows were built in.
				int i = 1; //Rowindex 0 is the header which does not carry a Position

				foreach(int position in Positions)
				{
					try
					{
						List.Position = position;

						TableRow row = _tbl.Rows[i];
						for(int j = 0; j < row.Cells.Count; ++j)
						{
							// In manual mode each cell holds only its DataControl, because the
							// preview span is added only for UpdateField.
							foreach(welnoRen.UI.Web.Controls.DataControl dc in row.Cells[j].Controls)
							{
								if(!dc.ReadOnly)
								{
									// The posted value is converted back to the field's type;
									// column j again maps to Fields[j].
									this.List.Fields[j].Value = welnoRen.UI.Web.Controls.DataControl.GetTypedFieldValue(dc.DataSource, dc.Value);
								}
							}
						}

						List.Update();
					}
					catch(System.Runtime.InteropServices.COMException ex)
					{
						Errors.Add(new ListExceptionLogLine(ex, position, ex.Message));
					}

					// Advanced outside the try, so a failed row does not shift the pairing of
					// later rows.
					++i;
				}
			}

			this.KeepAndRedirect(this.ProjectList.BuildUrl("listcheckaddrcongrats.aspx"));
		}

		protected void _btCancel_Click(object sender, System.EventArgs e)
		{
			RedirectOnCancel();
		}

		public override void DataBind()
		{
			//Redirect if no field has been chosen via the first
			//wizard page
			if(_checkedField == null)
			{
				RedirectOnCancel();
			}

			//after the redirect-checks in case no field has been passed
			base.DataBind();
		}

		protected string GetHeaderString()
		{
			string name;
			if(_verifyAction == VerifyAction.Delete)
			{
				name = "LstCheckDuplConfirmDeletionHdrFmt";
			}
			else
			{
				name = "LstCheckDuplConfirmUpdateHdrFmt";
			}

			// Puts the Save button's caption into the header text; every action except Delete uses
			// the update wording.
			return string.Format(welnoRen.Resources.Resource.GetString(name), ((LinkButton)this._btSave).Text);
		}

		protected string _sClass = "rptitem";
	}
}
