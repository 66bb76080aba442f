/*
 * Runs the final import step. A repeater row is shown for each writable field of the project's
 * mailing list, each with a drop-down of source fields of the same CLR type. Recordsets and field
 * collections load lazily and are cached for the request. AssociatedFields reads the posted
 * drop-downs into pairs of write-field index and read-field index. Next copies every source record
 * through these pairs, optionally skipping records whose subscribed channel fields are all empty,
 * and logs COM failures per record. It then closes the list and redirects to the last page;
 * OnUnload releases the source list and the temporary database once IsFinished is set.
 */
namespace welnoRen.UI.Web {
	using ActivePlus.Web.Controls;
	using welnoRen.Model;
	using welnoRen.Model.Data;
	using welnoRen.Resources;
	using welnoRen.UI.Web.Controls;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	public class importreceivers : ImportReceiversPage {
		/// <summary>
		/// Switched by ItemDataBound: Item rows get "rptaltitem", while alternating and header rows
		/// get "rptitem".
		/// </summary>
		protected string _sClass = "rptitem";
		#region Members
		protected Repeater _rptList;
		protected ImageCheckBox _chkImportIgnoreEmpty;
		protected PreviousButton _btPrevious;
		protected ImportButton _btNext;
		protected CancelButton _btCancel;
		/// <summary>
		/// Maps a write-field index (the repeater row position) to a read-field index (the selected
		/// drop-down value).
		/// </summary>
		private Dictionary<int, int> _oAssociatedFields;
		private Recordset _oWriteList;
		private Recordset _oReadList;
		private FieldCollection _oWriteFields;
		private FieldCollection _oReadFields;
		protected List<string> _oMandatoryNames;
		/// <summary>
		/// type of a field (email, firstname, lastname, sms)
		/// </summary>
		protected enum AssociatedFieldType {
			Email,
			Sms,
			FirstName,
			LastName,
		}
		#endregion

		#region Event Handlers
		protected void _rptList_ItemDataBound(object sender, RepeaterItemEventArgs e) {
			try {
				switch (e.Item.ItemType) {
					case ListItemType.Item:
						this._sClass = "rptaltitem";
						break;
					case ListItemType.AlternatingItem:
						this._sClass = "rptitem";
						break;
					case ListItemType.Header:
						this._sClass = "rptitem";
						break;
				}

				if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) {
					DropDownList ddl = (DropDownList)e.Item.FindControl("_ddlFields");
					// The data source is the array from GetCompatibleFields, which is null when no
					// read field has a matching type. In that case the drop-down is hidden and the
					// "unlinkable" label is shown.
					bool ValidDataSource = ddl.DataSource != null && (((DictionaryEntry[])ddl.DataSource).Length > 0);
					ddl.Visible = ValidDataSource;
					e.Item.FindControl("_lblUnlinkable").Visible = !ValidDataSource;
					if (ValidDataSource) {
						// Uses the row index to look up WriteFields, so the repeater rows must
						// follow the order of WriteFields.
						string sFieldName = this.WriteFields[e.Item.ItemIndex].Name;
						List listProject = this.ProjectList.MailingList;
						// Project column names are matched with case; EmailColumn is assumed
						// non-null, while the SMS and name columns are null-checked.
						if (string.Compare(listProject.EmailColumn.Name, sFieldName) == 0) {
							this.AutoSelectValue(ddl, AssociatedFieldType.Email);
						} else if (listProject.SmsColumn != null && string.Compare(listProject.SmsColumn.Name, sFieldName) == 0) {
							this.AutoSelectValue(ddl, AssociatedFieldType.Sms);
						} else if (listProject is ReceiversList) {
							ReceiversList recListProject = (ReceiversList)listProject;
							if (recListProject.FirstNameColumn != null && string.Compare(recListProject.FirstNameColumn.Name, sFieldName) == 0) {
								this.AutoSelectValue(ddl, AssociatedFieldType.FirstName);
							} else if (recListProject.LastNameColumn != null && string.Compare(recListProject.LastNameColumn.Name, sFieldName) == 0) {
								this.AutoSelectValue(ddl, AssociatedFieldType.LastName);
							}
						}
					}
				}
			} catch (Exception ex) {
				this.RedirectError(ex);
			}
		}

		/// <summary>
		/// ItemCreated also runs when rows are rebuilt on postback, so the label controls are
		/// recreated on every request.
		/// </summary>
		protected void _rptList_ItemCreated(object sender, RepeaterItemEventArgs e) {
			try {
				RepeaterItem item = e.Item;
				if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem) {
					Control ctrl = null;
					PlaceHolder plhFieldName = item.FindControl("_plhFieldName") as PlaceHolder;
					if (plhFieldName != null) {
						string fieldName = this.WriteFields[item.ItemIndex].Name;
						List prjList = this.ProjectList.MailingList;
						if (string.Compare(prjList.EmailColumn.Name, fieldName) == 0) {
							ctrl = new Controls.EmailLabel(fieldName);
						} else if (prjList.SmsColumn != null && string.Compare(prjList.SmsColumn.Name, fieldName) == 0) {
							ctrl = new Controls.SmsLabel(fieldName);
						} else if (prjList is ReceiversList) {
							ReceiversList recipList = (ReceiversList) prjList;
							if (recipList.FirstNameColumn != null && string.Compare(recipList.FirstNameColumn.Name, fieldName) == 0) {
								ctrl = new Controls.FirstNameLabel(fieldName);
							} else if (recipList.LastNameColumn != null && string.Compare(recipList.LastNameColumn.Name, fieldName) == 0) {
								ctrl = new Controls.LastNameLabel(fieldName);
							}
						}
						// Ordinary fields are shown as a div with 16px left padding, a whitespace
						// control and the encoded field name.
						if (ctrl == null) {
							HtmlDiv div = new HtmlDiv();
							div.Style.Add(HtmlTextWriterStyle.PaddingLeft, "16px");
							HtmlWhitespace ws = new HtmlWhitespace();
							div.Controls.Add(ws);
							div.Controls.Add(new welnoRen.UI.Web.Controls.HtmlEncoder(fieldName, true));
							ctrl = div;
						}
						plhFieldName.Controls.Add(ctrl);
					}
				}
			} catch (Exception ex) {
				this.RedirectError(ex);
			}
		}
		protected void _btPrevious_Click(object sender, EventArgs e) {
			try {
				// Clearing IsFinished keeps OnUnload from closing the source list and removing the
				// temporary database while the user goes back.
				this.CurrentContainer.IsFinished = false;
				this.MovePrevious();
			} catch (System.Threading.ThreadAbortException) {
				// base.MovePrevious calls Redirect wich raises an exception, passed on
				throw;
			} catch (Exception ex) {
				this.RedirectError(ex);
			}
		}
		protected void _btNext_Click(object sender, EventArgs e) {
			// This check runs outside the try block, so its exception is not routed to
			// RedirectError.
			if (this.AssociatedFields.Count == 0) {
				throw new ApplicationException(Resource.GetString("ErrNoLinkedFieldSelected"));
			}
			// The write recordset stays locked for the whole copy, refresh and close sequence.
			lock (this.WriteList) {
				try {
					if (this.ReadList.Count == 0) {
						throw new ApplicationException(Resource.GetString("ErrNoRecordInLinkedList"));
					}
					if (!this.ReadList.Bof) {
						this.ReadList.MoveFirst();
						bool importIgnoreEmptySelected = this._chkImportIgnoreEmpty.Checked;
						while (!this.ReadList.Eof) {
							// A record is copied when the ignore-empty option is off, or when a
							// mapped subscribed field holds a non-empty string. Example: with
							// Email and Sms subscribed and both source values DBNull,
							// IsNullOrEmpty returns true and the record is skipped.
							if (!importIgnoreEmptySelected || !this.IsNullOrEmpty(this.MandatoryNames)) {
								this.WriteList.AddNew();
								foreach (KeyValuePair<int, int> assocFields in this.AssociatedFields) {
									this.WriteFields[assocFields.Key].Value = this.ReadFields[assocFields.Value].Value;
								}
								try {
									// A COMException on one record cancels that update and logs it
									// with the source position, and the loop continues;
									// ImportedRecords counts only successful writes.
									this.WriteList.RawUpdate();
									this.ImportedRecords++;
								} catch (System.Runtime.InteropServices.COMException cex) {
									this.WriteList.CancelUpdate();
									this.Errors.Add(new ListExceptionLogLine(cex, this.ReadList.Position, null));
								}
							}
							this.ReadList.MoveNext();
						}
					}
					// After the loop the list is refreshed, the container is marked finished,
					// pages are set, the mailing list is closed and the user is redirected.
					this.WriteList.Refresh();
					this.CurrentContainer.IsFinished = true;
					this.CurrentContainer.PreviousPage = GetDataSourceWizardImportReceiversUrl();
					this.CurrentContainer.NextPage = this.CurrentContainer.LastPage;
					this.Mailing.ListManager.CloseList(this.ProjectList.MailingList);
				   this.RedirectToFinish();
				} catch (System.Threading.ThreadAbortException) {
					// base.RedirectToFinish raises an exception, passed on
					throw;
				} catch (Exception ex) {
					this.RedirectError(ex);
				}
			}
		}
		protected override void OnUnload(EventArgs e) {
			base.OnUnload(e);
			
			// Cleanup runs only after a completed import.
			if (this.CurrentContainer == null || !this.CurrentContainer.IsFinished) {
				return;
			}
			if (this._oReadList != null) {
				this.Mailing.ListManager.CloseList(ref this._oReadList);
			}
			this.CurrentContainer.RemoveTempDatabase();
		}
		#endregion
		#region Properties
		protected List<string> MandatoryNames {
			get {
				if (this._oMandatoryNames == null) {
					this._oMandatoryNames = this.ProjectList.MailingList.GetChannelsFieldNamesSubscribed();
				}
				return this._oMandatoryNames;
			}
		}
		/// <summary>
		/// When opening fails, the error goes to Common.RedirectError and the field stays null, so
		/// the next access tries again.
		/// </summary>
		protected Recordset WriteList {
			get {
				if (this._oWriteList == null) {
					try {
						this._oWriteList = this.Mailing.ListManager.GetMilList(this.ProjectList.MailingList);
					} catch (System.Threading.ThreadAbortException) {
						;
					} catch (Exception ex) {
						Common.RedirectError(ex);
					}
				}
				return this._oWriteList;
			}
		}

		protected Recordset ReadList {
			get {
				if (this._oReadList == null) {
					this._oReadList = this.Mailing.ListManager.GetAdoList(
						this.CurrentContainer.Query.ConnectionString,
						this.CurrentContainer.Query.SqlQuery
						);
				}
				return this._oReadList;
			}
		}

		protected FieldCollection WriteFields {
			get {
				if (this._oWriteFields == null) {
					// Only writable fields are used, and repeater row indices refer to this
					// collection.
					this._oWriteFields = this.WriteList.WritableFields;
				}
				return this._oWriteFields;
			}
		}
		protected FieldCollection ReadFields {
			get {
				if (this._oReadFields == null) {
					this._oReadFields = this.ReadList.Fields;
				}
				return this._oReadFields;
			}
		}
		#endregion
		#region Methods
		#region Protected
		/// <summary>
		/// Builds the note for the ignore-empty option: null for no names, the singular format for
		/// one name, otherwise a quoted list. Example: A, B, C becomes 'A', then the comma text and
		/// 'B', then the "and" text and 'C', inserted into the plural format.
		/// </summary>
		protected string GetEmptyNote() {
			string ret = null;
			if (this.MandatoryNames.Count == 1) {
				ret = string.Format(Resource.GetString("LstImportEmptyFieldFmt"), this.MandatoryNames[0]);
			} else if (this.MandatoryNames.Count > 1) {
				StringBuilder sbFields = new StringBuilder();
				for (int i = 0; i < this.MandatoryNames.Count; i++) {
					string name = this.MandatoryNames[i];
					if (i + 1 == this.MandatoryNames.Count) {
						sbFields.Append(Resource.GetString("LstImportEmptyFieldsAnd"));
					} else if (i > 0) {
						sbFields.Append(Resource.GetString("LstImportEmptyFieldsComma"));
					}
					sbFields.AppendFormat("'{0}'", name);
				}
				ret = string.Format(Resource.GetString("LstImportEmptyFieldsFmt"), sbFields);
			}
			return ret;
		}
		/// <summary>
		/// KeepImport runs before the redirect; the redirect aborts the request thread.
		/// </summary>
		protected void RedirectToFinish() {
			this.KeepImport();
			HttpContext.Current.Response.Redirect(this.CurrentContainer.LastPage);
		}
		/// <summary>
		/// Index 0 is an empty-keyed "unlinked" entry, and each compatible read field follows,
		/// keyed by its ReadFields index as text. Example: read fields Id(int), Mail(string),
		/// Name(string) for a string write field give ("", unlinked), ("1", Mail), ("2", Name).
		/// Returns null when nothing matches.
		/// </summary>
		protected DictionaryEntry[] GetCompatibleFields(object o) {
			DictionaryEntry[] ret = null;
			FieldCollection compatFields = this.GetCompatibleFieldCollection(o);
			if (compatFields.Count > 0) {
				ret = new DictionaryEntry[compatFields.Count + 1];
				ret[0] = new DictionaryEntry(string.Empty, Resource.GetString("LstImportUnlinkedLbl"));
				for (int i = 0; i < compatFields.Count; i++) {
					Field fldObj = compatFields[i];
					ret[i+1] = new DictionaryEntry(
						this.ReadFields.IndexOf(fldObj).ToString(),
						fldObj.Name
						);
					}
			}
			return ret;
		}
		#endregion
		#region Private
		/// <summary>
		/// Built once per request from the repeater's current selections. Rows left on the
		/// "unlinked" entry have an empty value and are skipped; other values are parsed back to
		/// read-field indices.
		/// </summary>
		protected Dictionary<int, int> AssociatedFields {
			get {
				if (this._oAssociatedFields == null) {
					this._oAssociatedFields = new Dictionary<int, int>();
					for (int i = 0; i < this._rptList.Items.Count; i++) {
						RepeaterItem item = this._rptList.Items[i];
						if (item.ItemType == ListItemType.Item || item.ItemType == ListItemType.AlternatingItem) {
							DropDownList ddl = item.FindControl("_ddlFields") as DropDownList;
							if (ddl != null && ddl.SelectedValue != string.Empty) {
								this._oAssociatedFields.Add(i, int.Parse(ddl.SelectedValue));
							}
						}
					}
				}
				return this._oAssociatedFields;
			}
		}
		private FieldCollection GetCompatibleFieldCollection(object o) {
			Field fldSource = o as Field;
			// A null argument yields an empty collection.
			if (o == null) {
				return new FieldCollection(0);
			}
			FieldCollection ret = new FieldCollection();
			foreach (Field fldDest in this.ReadFields) {
				if (AreCompatible(fldSource, fldDest)) {
					ret.Add(fldDest);
				}
			}
			return ret;
		}
		/// <summary>
		/// Fields match only when their CLR types are identical; for example, Int32 and Int64 do
		/// not match.
		/// </summary>
		private static bool AreCompatible(Field fldSource, Field fldDest) {
			Type typeSource = fldSource.Type.ClrType;
			Type typeDest = fldDest.Type.ClrType;
			return typeSource == typeDest;
		}

		/// <summary>
		/// Looks up the query column bound to the given known type and selects the first drop-down
		/// item whose text equals that column's name, ignoring case. Nothing is selected when no
		/// such column exists.
		/// </summary>
		private void AutoSelectValue(ListControl ddl, AssociatedFieldType type) {
			string[] fieldNames = new string[this.ReadFields.Count];
			for (int i = 0; i < this.ReadFields.Count; i++) {
				fieldNames[i] = this.ReadFields[i].Name;
			}
			string sFieldName;
			ColumnDictionary columns = this.CurrentContainer.Query.Columns;
			switch (type) {
				case AssociatedFieldType.Email:
					Column colEmail = columns.FindKnownColumn(BindingType.Email);
					sFieldName = colEmail == null ? null : colEmail.Name;
					break;
				case AssociatedFieldType.FirstName:
					Column colFirstName = columns.FindKnownColumn(BindingType.FirstName);
					sFieldName = colFirstName == null ? null : colFirstName.Name;
					break;
				case AssociatedFieldType.LastName:
					Column colLastName = columns.FindKnownColumn(BindingType.LastName);
					sFieldName = colLastName == null ? null : colLastName.Name;
					break;
				case AssociatedFieldType.Sms:
					Column colSms = columns.FindKnownColumn(BindingType.Sms);
					sFieldName = colSms == null ? null : colSms.Name;
					break;
				default:
					throw new ApplicationException(string.Format("Unknown associated field type:{0}",type));
			}
			if (!string.IsNullOrEmpty(sFieldName)) {
				foreach (ListItem item in ddl.Items) {
					if (!item.Selected && string.Compare(sFieldName, item.Text, true) == 0) {
						item.Selected = true;
						break;
					}
				}
			}
		}
		/// <summary>
		/// Returns false when there are no mandatory names, and false as soon as a mapped mandatory
		/// field holds a non-empty string. Otherwise it returns true, which includes the case where
		/// no mandatory name is mapped at all. A value that is not a string counts as empty here.
		/// </summary>
		private bool IsNullOrEmpty(ICollection<string> mandatoryNames) {
			if (mandatoryNames == null || mandatoryNames.Count == 0) {
				return false;
			}
			foreach (string mandatoryName in mandatoryNames) {
				Field fldReadList = this.GetReadFieldFromMandatoryName(mandatoryName);
				if (fldReadList != null) {
					object val = fldReadList.Value;
					if (val != DBNull.Value && !string.IsNullOrEmpty(val as string)) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Links a mandatorty channel names to its associated from field.
		/// </summary>
		/// <param name="name">mandatory fields name</param>
		/// <returns>associated field from data source</returns>
		private Field GetReadFieldFromMandatoryName(string name) {
			// Matches the name exactly against the write field of each association, and returns
			// the source field of the first match or null.
			foreach (KeyValuePair<int , int> kvAssocFields in this.AssociatedFields) {
				if (this.WriteFields[kvAssocFields.Key].Name == name) {
					return this.ReadFields[kvAssocFields.Value];
				}
			}
			return null;
		}

		#endregion
		#endregion
	}
}
