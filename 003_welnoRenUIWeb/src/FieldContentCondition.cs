/*
 * Adds or edits a content-activation condition that compares a receiver-list field with a value.
 * The "index" query parameter picks a condition in CurrentConditions, and a missing or non-numeric
 * value means a new one. The "list" parameter, or else the existing condition, picks the receiver
 * list whose fields are loaded once per request and cached. Those fields fill the field list box
 * and a client array of their data types, both in the same order. Save builds a fresh condition
 * from the selected list, field, relation and value, stores it, and returns to
 * contentactivation.aspx.
 */
using System;
using ActivePlus.Text;
using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using System.Web.UI.WebControls;
using System.Text;

namespace welnoRen.UI.Web
{
	/// <summary>
	/// Summary description for fieldcontentcondition.
	/// </summary>
	public class fieldcontentcondition : ContentActivationBase
	{
		protected DropDownList		_ddlReceivers;
		protected ListBox			_lstFields;
		/// <summary>
		/// It holds a RelationType name that Save parses with Enum.Parse.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden _ihRelation;
		protected ListBox			_lstRelations;
		protected _constantvalue	_usrValue;
		/// <summary>
		/// Name of the client array that RegisterFieldTypesJsArray emits.
		/// </summary>
		protected static readonly string FieldTypeJsArray = "fieldTypeArray";

		protected OkBar _sb;
		/// <summary>
		/// These fields cache lookups for the current request only; a null value means not yet
		/// resolved.
		/// </summary>
		private Relation _relation = null;
		private string _listName = null;
		private FieldCollection _oFields = null;
		private FieldContentCondition _Condition = null;

		public const string IndexParam = "index";

		#region GetRelationList
		/// <summary>
		/// Builds pairs of type name and localized label, each quoted, as in
		/// "'A','labelA','B','labelB'". Single quotes are escaped because each value sits inside a
		/// JavaScript string literal.
		/// </summary>
		protected static string GetRelationList(EditDataType type)
		{
			StringBuilder sbRelations = new StringBuilder(100);
			foreach(RelationType rt in FieldContentCondition.GetSupportedRelations(type))
			{
				if(sbRelations.Length > 0) sbRelations.Append(',');
				sbRelations.AppendFormat("'{0}','{1}'", StringUtility.Escape(rt.ToString(),"'"),StringUtility.Escape(welnoRen.Resources.Resource.GetString("Relation" + rt.ToString()),"'"));
			}
			return sbRelations.ToString();
		}
		#endregion
		#region FieldTypeList
		/// <summary>
		/// Entries follow the order of Fields, so entry i describes field i in the list box.
		/// </summary>
		protected string FieldTypeList
		{
			get
			{
				StringBuilder sbFieldTypes = new StringBuilder();
				
				foreach(Field @field in Fields)
				{
					if(sbFieldTypes.Length > 0) sbFieldTypes.Append(',');
					sbFieldTypes.AppendFormat("'{0}'", StringUtility.Escape(@field.Type.DataType.ToString(),"'"));
				}
				return sbFieldTypes.ToString();
			}
		}
		#endregion

		#region CurrentCondition
		/// <summary>
		/// CurrentCondition
		/// </summary>
		private FieldContentCondition CurrentCondition
		{
			get
			{
				// It loads only in edit mode; if the entry is not a FieldContentCondition, the
				// null result is looked up again on each call.
				if (_Condition == null && EditMode)
				{
					_Condition = CurrentConditions[CurrentConditionIndex] as FieldContentCondition;
				}
				return _Condition;
			}
		}
		#endregion

		#region Receivers
		/// <summary>
		/// Receivers.
		/// </summary>
		protected ReceiversListCollection Receivers
		{
			get
			{
				return Mailing.Receivers;
			}
		}
		#endregion
		#region CurrentListName
		/// <summary>
		/// String
		/// </summary>
		protected string CurrentListName
		{
			get
			{
				// The list name is taken from the "list" query parameter through a Receivers
				// lookup, or else from the existing condition's list. The first receiver list is
				// used when the condition's list is no longer in Mailing.Receivers or when any
				// lookup throws.
				if(_listName == null)
				{
					try
					{
						string l = Request.QueryString["list"];
						if( l != null )
							_listName = Receivers[l].Name;
						else
						{
							FieldContentCondition fcc = CurrentConditions[CurrentConditionIndex] as FieldContentCondition;
							if(fcc != null)
							{
								if(Mailing.Receivers[fcc.ListName] == null)
									_listName = Receivers[0].Name;
								else if(Mailing.Receivers.Count>0)
									_listName = fcc.ListName;
								else
									return string.Empty;
							}
						}
					}
					catch(Exception) {_listName = Receivers[0].Name;}
				}

				return _listName;
			}
		}
		#endregion
		#region CurrentFieldName
		protected string CurrentFieldName
		{
			get
			{
				return CurrentField == null? null : CurrentField.Name;
			}
		}
		#endregion

		#region FieldItems
		/// <summary>
		/// FieldItems
		/// </summary>
		protected System.Web.UI.WebControls.ListItemCollection FieldItems
		{
			get
			{
				System.Web.UI.WebControls.ListItemCollection itemCollection = new System.Web.UI.WebControls.ListItemCollection();
				foreach (Field @field in Fields)
				{
					// The item text is the field name, and the value is its WelnorenType.
					itemCollection.Add(new System.Web.UI.WebControls.ListItem(@field.Name, @field.Type.WelnorenType));
				}
				return itemCollection;
			}
		}
		#endregion
		#region Fields
		/// <summary>
		/// Fields.
		/// </summary>
		private FieldCollection Fields
		{
			get
			{
				if(_oFields == null)
				{
					// Fields are loaded once, for the list that CurrentListName resolves.
					List list = Receivers[CurrentListName];
					_oFields = Mailing.ListManager.GetMilList(list).Fields;
				}
				return _oFields;
			}
		}
		#endregion
		#region SelectedFieldIndex
		/// <summary>
		/// SelectedFieldIndex.
		/// </summary>
		protected int SelectedFieldIndex
		{
			get
			{
				// Names are matched case-insensitively. A new condition or an unmatched name
				// selects index 0.
				FieldContentCondition condition = CurrentCondition;
				if (condition != null)
				{
					FieldCollection fields = Fields;
					for (int i=0; i<fields.Count; i++)
					{
						if (string.Compare(condition.FieldName, fields[i].Name, true) == 0) return i;
					}
				}
				return 0;
			}
		}
		#endregion

		#region CurrentField
		/// <summary>
		/// CurrentField.
		/// </summary>
		protected Field CurrentField
		{
			get
			{
				Field @field = null;
				try
				{
					// If the cast or lookup throws, or finds no field, the first field is used.
					// The result is null only when the list has no fields.
					FieldContentCondition condition = (FieldContentCondition)CurrentConditions[CurrentConditionIndex];
					@field = Fields[condition.FieldName];
				}
				catch(Exception)
				{
					if(Fields.Count > 0) @field = Fields[0];
				}
				if(@field == null && Fields.Count > 0)
					@field = Fields[0];

				return @field;
			}
		}
		#endregion
		#region CurrentRelation
		/// <summary>
		/// CurrentRelation.
		/// </summary>
		protected Relation CurrentRelation
		{
			get
			{
				// A null result is not cached, so it is looked up again on the next call.
				if(_relation == null)
				{
					try
					{
						FieldContentCondition condition = (FieldContentCondition)CurrentConditions[CurrentConditionIndex];
						_relation = condition.Relation;
					}
					catch(Exception)
					{
						_relation = null;
					}
				}
				return _relation;
			}
		}
		#endregion

		#region CurrentConditionIndex
		/// <summary>
		/// CurrentConditionIndex.
		/// </summary>
		private int CurrentConditionIndex
		{
			get
			{
				int i;
				// A missing or non-numeric "index" gives -1, which EditMode reads as a new
				// condition.
				if (!int.TryParse(Request.QueryString[IndexParam], out i)) i = -1;
				return i;
			}
		}
		#endregion
		#region EditMode
		/// <summary>
		/// EditMode.
		/// </summary>
		private bool EditMode
		{
			get
			{
				return (CurrentConditionIndex != -1);
			}
		}

		#endregion

		#region ConditionRelation
		/// <summary>
		/// String.
		/// </summary>
		protected Relation ConditionRelation
		{
			get
			{
				FieldContentCondition condition = CurrentCondition;
				if (condition == null) return null;
				return condition.Relation;
			}
		}
		#endregion
		#region ConditionRelationType
		/// <summary>
		/// String.
		/// </summary>
		protected string ConditionRelationType
		{
			get
			{
				Relation relation = ConditionRelation;
				if (relation == null) return string.Empty;
				return relation.Type.ToString();
			}
		}
		#endregion

		#region ConditionValue
		/// <summary>
		/// FieldValue.
		/// </summary>
		protected FieldValue ConditionValue
		{
			get
			{
				if (CurrentCondition == null) return null;
				return CurrentCondition.Value;
			}
		}
		#endregion

		#region Page_Init
		protected void Page_Init(object sender, System.EventArgs e)
		{
			((LinkButton)_sb.SaveButton).Click += new System.EventHandler(SaveButton_Click);
			((LinkButton)_sb.CancelButton).Click += new System.EventHandler(CancelButton_Click);
		}
		#endregion
		#region SaveButton_Click
		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Saving a field condition puts the content into Condition mode.
				if(CurrentContent.Enabled != YesNoCondition.Condition) CurrentContent.Enabled = YesNoCondition.Condition;
				int iSelectedField = _lstFields.SelectedIndex;
				// The list box position is used directly as an index into Fields, so both must
				// list the fields in the same order.
				Field field = Fields[iSelectedField];
				string strField = field.Name;
				if(string.IsNullOrEmpty(strField)) throw new ApplicationException(welnoRen.Resources.Resource.GetString("ErrFieldNotSelected"));

				// A hidden value that is not a RelationType name makes Enum.Parse throw, which
				// goes to the error page.
				Relation relation = new Relation((RelationType)Enum.Parse(typeof(RelationType),_ihRelation.Value));

				// A value is read from _usrValue only when the relation needs one; otherwise null
				// is stored.
				FieldValue oFieldValue = relation.NeedValue ? _usrValue.Value : null;

				string listname = _ddlReceivers.SelectedValue;
				if(string.IsNullOrEmpty(listname)) throw new ApplicationException(welnoRen.Resources.Resource.GetString("ErrListNotSelected"));

				// A new object comes from the factory for the field's WelnorenType, so in edit
				// mode the old condition is replaced rather than updated.
				FieldContentCondition condition = FieldContentCondition.GetFieldContentCondition(field.Type.WelnorenType);
				condition.ListName = listname;
				condition.FieldName = strField;
				condition.Type = field.Type;
				condition.Relation = relation;
				condition.Value = oFieldValue;
				// A new condition is appended, and an edited one is replaced at its index.
				if(!EditMode)
					CurrentConditions.Add(condition); 
				else
					CurrentConditions[CurrentConditionIndex] = condition;
				ContentDirty = true;
				KeepContentAndRedirect("contentactivation.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch(Exception ex) {	Common.RedirectError(ex); }
		}
		#endregion
		#region CancelButton_Click
		private void CancelButton_Click(object sender, EventArgs e)
		{
			try
			{
				KeepContentAndRedirect("contentactivation.aspx");
			}
			catch(System.Threading.ThreadAbortException) {}
			catch (Exception ex) {	Common.RedirectError(ex, true); }
		}
		#endregion

		#region Page_PreRender
		protected void Page_PreRender(object sender, System.EventArgs e)
		{
			RegisterFieldTypesJsArray();
			//set focus on lists
			_ddlReceivers.Focus();
			//update savebar with dirty controls
			_sb.RegisterControl(_ddlReceivers);
			_sb.RegisterControl(_lstFields);
			_sb.RegisterControl(_lstRelations);

			// These client handlers react to field and relation changes in the browser.
			ActivePlus.Web.Javascript.AppendToAttribute(_lstFields, "onchange", "onFieldsChange()");
			ActivePlus.Web.Javascript.AppendToAttribute(_lstRelations, "onchange", "onRelationsChange()");
		}
		#endregion

		#region Events
		#region _ddlReceivers.SelectedIndexChanged
		protected void _ddlReceivers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The index goes along with the new list, so edit mode survives the switch and
			// CurrentListName picks up the new "list" parameter.
			this.ConditionDirty = true;
			string listname = ((DropDownList)sender).SelectedValue;
			this.KeepContentAndRedirect("fieldcontentcondition.aspx", "list", listname, IndexParam, Request.QueryString[IndexParam]);
		}
		#endregion
		#endregion

		#region RegisterFieldTypesJsArray
		/// <summary>
		/// RegisterFieldTypesJsArray.
		/// </summary>
		protected void RegisterFieldTypesJsArray()
		{
			StringBuilder sbFieldTypes = new StringBuilder();
			
			foreach(Field field in Fields)
			{
				string sType = field.Type.DataType.ToString();
				if(sbFieldTypes.Length > 0) sbFieldTypes.Append(',');
				sbFieldTypes.AppendFormat("'{0}'", StringUtility.Escape(sType,"'"));
			}
			// Emits a client array named fieldTypeArray whose entries follow the order of Fields.
			Page.ClientScript.RegisterArrayDeclaration(FieldTypeJsArray, sbFieldTypes.ToString());
		}
		#endregion
	}
}
