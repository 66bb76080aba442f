namespace welnoRen.UI.Web
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Data.OleDb;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using welnoRen.Resources;
	using welnoRen.Model;
	using welnoRen.UI.Web.Controls;
	using TextBox = welnoRen.UI.Web.Controls.TextBox;


	/// <summary>
	/// Summary description for optinoptout.
	/// </summary>
	public class optinoptout : OptInOptOutBase
	{
		/// <summary>
		/// Each entry is the text of one field row in the repeater; GetHtmlForm reads
		/// "rbMandatory", "rbOptional", "rbNotAsk" and "lblField" from every Item and
		/// AlternatingItem.
		/// </summary>
		protected Repeater _rptFields;
		protected TextBox _txtRedirectionUrl;
		protected TextBox _txtSubject;
		protected TextArea _txtHtml;
		protected EmailTextBox _txtCustomerEmail;
		protected _incomingqueues _incomingQueues;
		protected GenerateBar _sb;
		protected HtmlInputHidden _ihRenameRules;
		protected string _sClass;
		protected string _sEmailField;
		protected ArrayList _alMandatories;
		protected ArrayList _alOptionals;
		protected string _sSubscribeRule;
		/// <summary>
		/// The two rule names are filled in by CreateSubscriptionRule and CreateUnsubscriptionRule.
		/// SaveButton_Click stores them for the next page.
		/// </summary>
		protected string _sUnsubscribeRule;

		#region Properties

		/// <summary>
		/// Gets an array of fields names that contains the field
		/// that are allowed as optional and mandatory.
		/// </summary>
		/// <value>An array of fields names.</value>
		protected ListItemCollection Fields
		{
			get
			{
				// With no receivers, or no list for the project, the field list is empty.
				// SaveButton_Click then reloads the page instead of generating.
				if ( Mailing.Receivers == null
					|| Tables == null )
				{
					return new ListItemCollection();
				}

				List		milList		= (List) Mailing.Receivers[ this.ProjectList.Name ];

				if ( milList == null )
				{
					return new ListItemCollection();
				}

				FieldCollection		fColl	= Mailing.ListManager.GetMilList( milList ).Fields;
				ListItemCollection lstFields = new ListItemCollection();

				// Read-only fields are left out because the generated form would post values the
				// subscription rule writes into the list.
				foreach ( Field f in fColl )
				{
					if ( ! f.ReadOnly )
					{
						lstFields.Add( new ListItem( f.Name ) );
					}
				}
				return lstFields;
			}
		}

		/// <summary>
		/// Gets a collection of tables names wich could be selected as
		/// the default list receivers.
		/// </summary>
		/// <value>An array of lists names.</value>
		protected ListItemCollection Tables
		{
			get
			{
				ListItemCollection oNameColl = new ListItemCollection();

				// A list appears once, however many selected e-mail channels it has; the break
				// stops after the first match.
				foreach ( List l in Mailing.Receivers )
				{
					if ( l != null && l.Channels != null )
					{
						foreach ( Channel c in l.Channels )
						{
							if ( c.Type == ChannelType.Email && c.Selected )
							{
								oNameColl.Add( new ListItem( l.Name, string.Empty ) );
								break;
							}
						}
					}
				}

				// When no list qualifies, a single placeholder item carrying the message is
				// returned, so this collection always has at least one item.
				if ( oNameColl.Count == 0 )
				{
					oNameColl.Add( new ListItem( Resource.GetString( "MsgNoListWithEmailChannel" ), string.Empty ) );
				}

				return oNameColl;
			}
		}

		/// <summary>
		/// Gets the default Opt-In/Out subject.
		/// </summary>
		/// <value>A <see cref="System.String"/> representing the default Opt-In/Out subject.</value>
		protected string SubjectText
		{
			get
			{
				return string.Format( Resource.GetString( "MsgOptInOptOutMessageSubjectText" ),
					 Mailing.Name );
			}
		}


		/// <summary>
		/// Gets a value indicating whether no incoming rule already uses
		/// the default subscribe or unsubscribe rule name.
		/// </summary>
		/// <value><see langword="true" /> if the default rules names are not used yet; otherwise, <see langword="false" />.</value>
		protected bool RulesNamesAreUnique
		{
			get
			{
				string		subscribeName		= DefaultSubscribeRuleName;
				string		unsubscribeName		= DefaultUnsubscribeRuleName;

				foreach ( IncomingRule rule in Mailing.MessageProcessor.IncomingRules )
				{
					// The comparison ignores case, the same as RemoveOlderRules, so the two agree
					// on which rules carry the default names.
					if ( string.Compare( rule.Name, subscribeName, true ) == 0
							|| string.Compare( rule.Name, unsubscribeName, true ) == 0 )
					{
						return false;
					}
				}
				return true;
			}
		}


		/// <summary>
		/// Gets the customer e-mail address.
		/// </summary>
		/// <value>A <see cref="System.String"/> representing the sender of the mailing.</value>
		protected string CustomerEmail
		{
			get
			{
				return Mailing.Header.From;
			}
		}


		/// <summary>
		/// Gets the default mail Html content.
		/// </summary>
		/// <value>A <see cref="System.String"/> representing the default mail Html content.</value>
		protected string HtmlText
		{
			get
			{
				string		ret			= null;

				if ( Mailing.Receivers != null
						&& Mailing.Receivers[ this.ProjectList.Name ] != null )
				{
					ReceiversList	recv	= Mailing.Receivers[ this.ProjectList.Name ];
					// The first-name column is inserted as a "%column%" placeholder, for example
					// "%FirstName%". Without that column the slot is filled with an empty string.
					if ( recv.FirstNameColumn != null )
					{
						ret = string.Format( Resource.GetString( "MsgOptInOptOutHtmlText" ),
											"%" + recv.FirstNameColumn + "%" );
					}
					else
					{
						ret = string.Format( Resource.GetString( "MsgOptInOptOutHtmlText" ), string.Empty );
					}
				}
				// Null when the project has no receivers list.
				return ret;
			}
		}


		/// <summary>
		/// Gets the default name of the subscribe rule.
		/// </summary>
		/// <value>A <see cref="System.String"/> representing the default name of the subscribe rule.</value>
		protected string DefaultSubscribeRuleName
		{
			get
			{
				return Resource.GetString( "OptInSubscribeRuleName" );
			}
		}


		/// <summary>
		/// Gets the default name of the unsubscribe rule.
		/// </summary>
		/// <value>A <see cref="System.String"/> representing the default name of the unsubscribe rule.</value>
		protected string DefaultUnsubscribeRuleName
		{
			get
			{
				return Resource.GetString( "OptInUnsubscribeRuleName" );
			}
		}

		#endregion
		#region Methods

		/// <summary>
		/// Gets the name of a group based on a referenced index.
		/// </summary>
		/// <param name="index">The group index.</param>
		/// <returns>A <see cref="System.String"/> representing the name of the
		/// group whose index is <paramref name="index"/>.</returns>
		protected string GetGrpName( int index )
		{
			return "rbGrp" + index.ToString();
		}


		/// <summary>
		/// Checks if a item must be enabled or not, according to its value
		/// compared to the whole options.
		/// </summary>
		/// <param name="field">The field name.</param>
		/// <returns><see langword="true" /> if the item sshould be enabled; otherwise, <see langword="false" />.</returns>
		protected bool GetEnabled( string field )
		{
			List		milList		= (List) Mailing.Receivers[ this.ProjectList.Name ];

			if ( milList == null )
			{
				return false;
			}

			// The e-mail column's choice is locked only when the list has an e-mail channel. Every
			// other field stays editable.
			return milList.Channels[ ChannelType.Email ] == null
					|| string.Compare( milList.EmailColumn.Name, field, true ) != 0;
		}


		/// <summary>
		/// Checks if a item selected as mandatory must be checked or not,
		/// according to its value compared to the whole options.
		/// </summary>
		/// <param name="field">The field name.</param>
		/// <returns><see langword="true" /> if the item must be checked; otherwise, <see langword="false" />.</returns>
		protected bool IsMandatoryChecked( string field )
		{
			// Default choices: the e-mail column is mandatory, the first-name and last-name
			// columns are optional, and every other field is not asked. These three methods must
			// stay consistent, so each field gets exactly one default.
			List		recv		= (ReceiversList) Mailing.Receivers[ this.ProjectList.Name ];

			if ( recv == null )
			{
				return false;
			}

			return string.Compare( recv.EmailColumn.Name, field, true ) == 0;
		}


		/// <summary>
		/// Checks if a item selected as optional must be checked or not,
		/// according to its value compared to the whole options.
		/// </summary>
		/// <param name="field">The field name.</param>
		/// <returns><see langword="true" /> if the item must be checked; otherwise, <see langword="false" />.</returns>
		protected bool IsOptionalChecked( string field )
		{
			ReceiversList   recv	= (ReceiversList) Mailing.Receivers[ this.ProjectList.Name ];
			if ( recv == null )
			{
				return false;
			}

			if ( ( recv.FirstNameColumn != null && string.Compare( recv.FirstNameColumn.Name, field, true ) == 0 )
					|| ( recv.LastNameColumn != null && string.Compare( recv.LastNameColumn.Name, field, true ) == 0 ) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if a item selected as not asked must be checked or not,
		/// according to its value compared to the whole options.
		/// </summary>
		/// <param name="field">The field name.</param>
		/// <returns><see langword="true" /> if the item must be checked; otherwise, <see langword="false" />.</returns>
		protected bool IsNotAskChecked( string field )
		{
			ReceiversList recv = (ReceiversList) Mailing.Receivers[ this.ProjectList.Name ];

			if ( recv == null || ( recv.FirstNameColumn != null && string.Compare( recv.FirstNameColumn.Name, field, true ) == 0 )
					|| ( recv.LastNameColumn != null && string.Compare( recv.LastNameColumn.Name, field, true ) == 0 )
					|| string.Compare( recv.EmailColumn.Name, field, true ) == 0 )
			{
				return false;
			}

			return true;
		}


		/// <summary>
		/// Keeps a track of subscribed queues.
		/// </summary>
		private void SetSubscribedQueues()
		{
			if ( _incomingQueues.Items != null )
			{
				// Checkbox state is copied back by item index. This relies on the repeater rows
				// being in the same order as CurrentIncomingQueues.
				foreach ( RepeaterItem item in _incomingQueues.Items )
				{
					if ( item.ItemType == ListItemType.Item
							|| item.ItemType == ListItemType.AlternatingItem )
					{
						CheckBox		chk		= item.FindControl( "_chk" ) as CheckBox;
						if ( chk != null )
						{
							_incomingQueues.CurrentIncomingQueues[ item.ItemIndex ].Subscribed = chk.Checked;
						}
					}
				}
			}
		}


		/// <summary>
		/// Verifies the fields entered in the screen.
		/// </summary>
		private void VerifyFields()
		{
			if ( _txtCustomerEmail.Text == string.Empty
					|| ! ActivePlus.Text.Validation.IsEmail( _txtCustomerEmail.Text ) )
			{
				throw new ArgumentException( Resource.GetString( "MsgInvalidEmailAddress" ),
					Resource.GetString( "DatasourceWzdFieldEmail" ) );
			}

			if ( string.IsNullOrEmpty( _txtRedirectionUrl.Text ) )
			{
				throw new ArgumentException( Resource.GetString( "ErrEmptyRedirectionUrl" ),
					Resource.GetString( "RedirectionUrl" ) );
			}

			try
			{
				Uri oUri	= new Uri( _txtRedirectionUrl.Text );
			}
			catch ( Exception )
			{
				throw new ArgumentException( Resource.GetString( "ErrInvalidRedirectionUrl" ),
					Resource.GetString( "RedirectionUrl" ) );
			}

			if ( string.IsNullOrEmpty( _txtSubject.Text ) )
			{
				throw new ArgumentException( Resource.GetString( "ErrEmptySubject" ),
					Resource.GetString( "MsgOptInOptOutMessageSubject" ) );
			}

			if ( string.IsNullOrEmpty( _txtHtml.Text ) )
			{
				throw new ArgumentException( Resource.GetString( "ErrEmptyHtmlContent" ), "Html" );
			}
		}


		/// <summary>
		/// Generates a Html formated content string from the screen.
		/// </summary>
		/// <returns>A <see cref="string"/> containing the Html generated source.</returns>
		private string GetHtmlForm()
		{
			StringBuilder	html		= new StringBuilder();
			StringBuilder	js			= new StringBuilder();

			// Validation comes first, so an invalid entry throws before any markup is built or any
			// rule is touched.
			VerifyFields();

			js.Append( "<script type=\"text/javascript\">\r\n<!--\r\nfunction checkform(form) {\r\n" );
			html.AppendFormat( "<form name=\"OptIn\" method=\"post\" accept-charset=\"utf-8\""
						+ " action=\"{0}\" onsubmit=\"return checkform(this);\">",
						welnoRen.Model.Server.OptInWebSiteUrl );

			_alOptionals = new ArrayList();
			_alMandatories = new ArrayList();

			// A field that is not marked "not asked" becomes optional only when rbOptional is
			// checked. Otherwise it counts as mandatory.
			foreach ( RepeaterItem item in _rptFields.Items )
			{
				if ( item.ItemType == ListItemType.Item
						|| item.ItemType == ListItemType.AlternatingItem )
				{
					RadioButton		rbM		= (RadioButton) item.FindControl( "rbMandatory" );
					RadioButton		rbO		= (RadioButton) item.FindControl( "rbOptional" );
					RadioButton		rbN		= (RadioButton) item.FindControl( "rbNotAsk" );
					Label			lblF	= (Label) item.FindControl( "lblField" );

					if ( ! rbN.Checked && lblF != null
							&& lblF.Text != string.Empty )
					{
						if ( rbO.Checked )
						{
							_alOptionals.Add( lblF.Text );
						}
						else
						{
							_alMandatories.Add( lblF.Text );
						}
					}
				}
			}

			ReceiversList		recv		= (ReceiversList) Mailing.Receivers[ this.ProjectList.Name ];

			if ( recv == null )
			{
				return string.Empty;
			}

			if ( recv.EmailColumn == null )
			{
				throw new ApplicationException( Resource.GetString( "MsgNoListWithEmailChannel" ) );
			}

			// _sEmailField is read by the rule builders. This method must therefore run before
			// CreateRules.
			_sEmailField = recv.EmailColumn.Name;

			// The hidden input named "welnoRenProjectId" has to keep the same name as the
			// BodyCondition in CreateSubscriptionConditions, or subscriptions will not match.
			html.AppendFormat( "\r\n"
						+ "	<input type=\"hidden\" name=\"EmailField\" value=\"{0}\">\r\n"
						+ "	<input type=\"hidden\" name=\"ProjectName\" value=\"{1}\">\r\n"
						+ "	<input type=\"hidden\" name=\"welnoRenProjectId\" value=\"{2}\">\r\n"
						+ "	<input type=\"hidden\" name=\"CustomerEMail\" value=\"{3}\">\r\n"
						+ "	<input type=\"hidden\" name=\"RedirectionUrl\" value=\"{4}\">\r\n"
						+ "	<input type=\"hidden\" name=\"ConfirmationSubject\" value=\"{5}\">\r\n"
						+ "	<input type=\"hidden\" name=\"HtmlConfirmationMessage\" value=\"{6}\">",
						_sEmailField, Mailing.Name, Mailing.Project.ID,
						_txtCustomerEmail.Text, System.Web.HttpUtility.HtmlEncode( _txtRedirectionUrl.Text ),
						System.Web.HttpUtility.HtmlEncode( _txtSubject.Text ),
						ActivePlus.Web.HttpUtility.HtmlEncode( _txtHtml.Text.Replace( "'", "''" ) ) );

			html.Append( "\r\n	<table>" );

			// Each input is named after its field, because the rule actions read the posted value
			// with BodyFieldValue( field ).
			foreach ( string field in _alMandatories )
			{
				html.AppendFormat( "\r\n"
					+ "		<tr>\r\n"
					+ "			<td>\r\n"
					+ "				{0}\r\n"
					+ "			</td>\r\n"
					+ "			<td>\r\n"
					+ "				<input type=\"text\" name=\"{0}\">\r\n"
					+ "			</td>\r\n"
					+ "		</tr>", field );

				// Only mandatory fields get a client-side emptiness check. Optional fields are not
				// checked.
				js.AppendFormat( "\r\n"
					+ "	if (form[\"{0}\"].value == \"\") {{\r\n"
					+ "		alert(\"{1}\");\r\n"
					+ "		return false;\r\n"
					+ "	}}", field, string.Format( Resource.GetString( "MsgOptInOptOutFillFieldFmt" ), field ) );
			}

			foreach ( string field in _alOptionals )
			{
				html.AppendFormat( "\r\n"
					+ "		<tr>\r\n"
					+ "			<td>\r\n"
					+ "				{0}\r\n"
					+ "			</td>\r\n"
					+ "			<td>\r\n"
					+ "				<input type=\"text\" name=\"{0}\">\r\n"
					+ "			</td>\r\n"
					+ "		</tr>", field );
			}

			html.AppendFormat( "\r\n"
						+ "		<tr>\r\n"
						+ "			<td>\r\n"
						+ "			</td>\r\n"
						+ "			<td style=\"text-align: right;\">\r\n"
						+ "				<input type=\"submit\" value=\"{0}\">\r\n"
						+ "			</td>\r\n"
						+ "		</tr>", Resource.GetString( "Submit" ) );
			html.Append( "\r\n"
					+ "	</table>\r\n"
					+ "</form>" );

			js.Append( "\r\n"
					+ "	return true;\r\n"
					+ "}\r\n"
					+ "// -->\r\n"
					+ "</script>\r\n" );

			// The script is built alongside the form but placed in front of it, so checkform is
			// defined before the form that calls it.
			html = html.Insert( 0, js.ToString() );

			return html.ToString();
		}


		/// <summary>
		/// Generates a rule name.
		/// </summary>
		/// <param name="ruleType">The rule type.</param>
		/// <returns>A <see cref="System.String"/> containing the rule name.</returns>
		private string GetRuleName( string ruleType )
		{
			if ( ruleType == null )
			{
				throw new ArgumentNullException( "ruleType" );
			}

			IncomingRuleCollection		rules		= Mailing.MessageProcessor.IncomingRules;
			string						ret			= ruleType;
			int							initLength	= ret.Length;
			int							count		= 0;

			// Numbered suffixes are tried until a name is free, ignoring case. For example, if
			// "Subscribe" is taken the result is "Subscribe (1)". If that is taken too, the suffix
			// is cut back to the original length and "Subscribe (2)" is tried.
			while ( ! RuleNameIsValid( ret, rules ) )
			{
				if ( count != 0 )
				{
					ret		= ret.Remove( initLength, ret.Length - initLength );
				}
				ret += " (" + (++count) + ")";
			}
			return ret;
		}

		/// <summary>
		/// Verifies the uniqueness of a rule name.
		/// </summary>
		/// <param name="ruleName">Name of the rule.</param>
		/// <param name="rules">The rules.</param>
		/// <returns>A <see cref="System.Boolean"/> representing the rule name validity.</returns>
		private bool RuleNameIsValid( string ruleName, IncomingRuleCollection rules )
		{
			if ( rules == null )
			{
				throw new ArgumentNullException( "rules" );
			}

			foreach ( IncomingRule rule in rules )
			{
				if ( rule != null
						&& string.Compare( rule.Name, ruleName, true ) == 0 )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Gets subscription rule.
		/// </summary>
		/// <returns>A <see cref="IncomingRule"/> containing the desired rule.</returns>
		private IncomingRule CreateSubscriptionRule()
		{
			IncomingRule	irRule			= new IncomingRule();
			irRule.Name						= GetRuleName( DefaultSubscribeRuleName );
			_sSubscribeRule					= irRule.Name;
			// All conditions must hold: the posted project id matches, the subject is not
			// "Subscribe", and no record in the project list has the posted e-mail.
			irRule.Conditions.Operator		= IncomingBooleanOperator.And;

			CreateSubscriptionConditions( irRule );
			CreateSubscriptionActions( irRule );

			return irRule;
		}

		/// <summary>
		/// Populates the subscription <paramref name="rule"/>'s conditions.
		/// </summary>
		/// <param name="rule">The subscription <paramref name="rule"/>.</param>
		private void CreateSubscriptionConditions( IncomingRule rule )
		{
			BodyCondition		conBody		= new BodyCondition();
			conBody.Name					= "welnoRenProjectId";
			conBody.Relation				= new Relation( RelationType.Is );
			conBody.Value					= new CommaSeparatedValues( Mailing.Project.ID );

			RecordMissingCondition	conRecord	= new RecordMissingCondition();
			conRecord.Type						= RecordActionListType.Receivers;
			conRecord.ListName					= this.ProjectList.Name;

			ColumnCondition			column		= ColumnCondition.GetColumnCondition( new FieldType( typeof( string ) ) );
			column.FieldName					= _sEmailField;
			column.Relation						= new Relation( RelationType.Is );
			column.Value						= new BodyFieldValue( _sEmailField );
			conRecord.WhereConditions.Add( column );

			SubjectCondition	conSubject	= new SubjectCondition();
			conSubject.Relation				= new Relation( RelationType.IsNot );
			conSubject.Value				= new CommaSeparatedValues( "Subscribe" );

			rule.Conditions.Add( conBody );
			rule.Conditions.Add( conSubject );
			rule.Conditions.Add( conRecord );
		}

		/// <summary>
		/// Populates the subscription <paramref name="rule"/>'s actions.
		/// </summary>
		/// <param name="rule">The subscription <paramref name="rule"/>.</param>
		private void CreateSubscriptionActions( IncomingRule rule )
		{
			AddRecordAction		action		= new AddRecordAction();
			action.Type						= RecordActionListType.Receivers;
			action.ListName						= this.ProjectList.Name;

			IncomingRecordConditionCollection	inrColl		= new IncomingRecordConditionCollection();

			// Every asked field, mandatory or optional, is inserted from the posted body field of
			// the same name.
			foreach ( string field in _alMandatories )
			{
				ColumnCondition	cond	= ColumnCondition.GetColumnCondition( new FieldType( typeof( string ) ).WelnorenType );
				cond.FieldName		= field;
				cond.Type			= new FieldType( cond.Type.ClrType );
				cond.Relation		= new Relation( RelationType.Is );
				cond.Value			= new BodyFieldValue( field );

				inrColl.Add( cond );
			}

			foreach ( string field in _alOptionals )
			{
				ColumnCondition	cond	= ColumnCondition.GetColumnCondition( new FieldType( typeof( string ) ).WelnorenType );
				cond.FieldName		= field;
				cond.Type			= new FieldType( cond.Type.ClrType );
				cond.Relation		= new Relation( RelationType.Is );
				cond.Value			= new BodyFieldValue( field );

				inrColl.Add( cond );
			}

			action.InsertFields		= inrColl;

			MoveMessageAction	moveAction	= new MoveMessageAction();
			moveAction.Folder				= Resource.GetString( "OptInSubscribeFolderName" );

			// The subscription rule moves the message first and then adds the record. The
			// unsubscription rule deletes first and then moves.
			rule.Actions.Add( moveAction );
			rule.Actions.Add( action );
		}

		/// <summary>
		/// Populates the unsubscription <paramref name="rule"/>'s conditions.
		/// </summary>
		/// <param name="rule">The unsubscription <paramref name="rule"/>.</param>
		private void CreateUnsubscriptionConditions( IncomingRule rule )
		{
			SubjectCondition	conSubject		= new SubjectCondition();
			conSubject.Relation					= new Relation( RelationType.IsNot );
			conSubject.Value					= new CommaSeparatedValues( "Unsubscribe,Remove" );

			SubjectCondition	conMom			= new SubjectCondition();
			conMom.Relation						= new Relation( RelationType.Matches );
			// Subject wildcard pattern, applied together with the subject exclusion above because
			// the rule operator is And.
			conMom.Value						= new CommaSeparatedValues( "*?@?*.??*" );

			rule.Conditions.Add( conSubject );
			rule.Conditions.Add( conMom );
		}

		/// <summary>
		/// Populates the unsubscription <paramref name="rule"/>'s actions.
		/// </summary>
		/// <param name="rule">The unsubscription <paramref name="rule"/>.</param>
		private void CreateUnsubscriptionActions( IncomingRule rule )
		{
			DeleteRecordAction	deleteAction	= new DeleteRecordAction();

			ColumnCondition	cond	= ColumnCondition.GetColumnCondition(
										new FieldType( typeof( string ) ).WelnorenType );
			cond.FieldName		= _sEmailField;
			cond.Type			= new FieldType( typeof( string ) );
			cond.Value			= new DynamicValue( DynamicValueType.FirstBodyLike );
			cond.Relation		= new Relation( RelationType.Is );

			deleteAction.WhereFields.Add( cond );
			deleteAction.ListName			= this.ProjectList.Name;

			MoveMessageAction	moveAction	= new MoveMessageAction();
			moveAction.Folder				= Resource.GetString( "OptInUnsubscribeFolderName" );

			rule.Actions.Add( deleteAction );
			rule.Actions.Add( moveAction );
		}

		/// <summary>
		/// Gets unsubscription rule.
		/// </summary>
		/// <returns>A <see cref="IncomingRule"/> containing the desired rule.</returns>
		private IncomingRule CreateUnsubscriptionRule()
		{
			IncomingRule	irRule			= new IncomingRule();
			irRule.Name						= GetRuleName( DefaultUnsubscribeRuleName );
			_sUnsubscribeRule				= irRule.Name;
			irRule.Conditions.Operator		= IncomingBooleanOperator.And;

			CreateUnsubscriptionConditions( irRule );
			CreateUnsubscriptionActions( irRule );

			return irRule;
		}

		/// <summary>
		/// Removes the rules that carry the default subscription and
		/// unsubscription rule names.
		/// </summary>
		/// <param name="rules">The incoming rules of the message processor.</param>
		private void RemoveOlderRules( IncomingRuleCollection rules )
		{
			if ( rules == null )
			{
				throw new ArgumentNullException( "rules" );
			}

			string		subscribeName		= DefaultSubscribeRuleName;
			string		unsubscribeName		= DefaultUnsubscribeRuleName;

			// The loop walks backwards so that RemoveAt does not shift rules that have not been
			// visited yet.
			for ( int i = rules.Count - 1; i >= 0; i-- )
			{
				if ( string.Compare( rules[ i ].Name, subscribeName, true ) == 0
						|| string.Compare( rules[ i ].Name, unsubscribeName, true ) == 0 )
				{
					rules.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// Generates the subscription and unsubscription rules
		/// in <paramref name="rules"/>.
		/// </summary>
		/// <param name="rules">The incoming rules of the message processor.</param>
		private void CreateRules( IncomingRuleCollection rules )
		{
			if ( rules == null )
			{
				throw new ArgumentNullException( "rules" );
			}

			// The subscription rule is added before the unsubscription rule. Names are computed
			// against the collection as it stands, so a surviving old rule makes the new names get
			// suffixes.
			rules.Add( CreateSubscriptionRule() );
			rules.Add( CreateUnsubscriptionRule() );
		}


		/// <summary>
		/// Event handler when a cancel is asked ; activated when
		/// clicking on Cancel button.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		private void CancelButton_Click( object sender, EventArgs e )
		{
			try
			{
				Response.Redirect( ProjectItemManager.Current.Selected.BuildUrl( "list.aspx" ) );
			}
			catch ( System.Threading.ThreadAbortException )
			{
			}
			catch ( Exception f )
			{
				Common.RedirectError( f );
			}
		}

		/// <summary>
		/// Event handler when a color needs to be displayed.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected void _rptFields_ItemDataBound( object sender, RepeaterItemEventArgs e )
		{
			ListItemType itemType = e.Item.ItemType;
			if ( itemType == ListItemType.Item
					|| itemType == ListItemType.AlternatingItem )
			{
				_sClass = "rptitem";
			}
			else if ( itemType == ListItemType.Item )
			{
				_sClass = "rptaltitem";
			}
		}


		/// <summary>
		/// Event handler when a save is asked ; activated when
		/// clicking on Save button.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">An EventArgs that contains the event data.</param>
		private void SaveButton_Click( object sender, EventArgs e )
		{
			try
			{
				if ( Fields.Count == 0 )
				{
					Common.ReloadPage();
				}

				string					text			= GetHtmlForm();

				MessageProcessor		mp				= Mailing.MessageProcessor;

				// The move operator is set again on every save, whatever it was before.
				mp.IncomingRules.Action					= IncomingRuleOperator.Move;

				IncomingRuleCollection irColl			= mp.IncomingRules;

				// Old default-named rules are removed only when the hidden field says "yes"
				// (ignoring case). Otherwise the new rules are added alongside them with numbered
				// names.
				if ( string.Compare( _ihRenameRules.Value, "yes", true ) == 0 )
				{
					RemoveOlderRules( irColl );
				}
				CreateRules( irColl );

				Mailing.Save();

				CurrentHtml				= text;

				if ( _sSubscribeRule == null || _sUnsubscribeRule == null )
				{
					Common.ReloadPage();
				}

				CurrentSubscribeRule	= _sSubscribeRule;
				CurrentUnsubscribeRule	= _sUnsubscribeRule;

				KeepOptInOptOutAndRedirect( "optingenerated.aspx" );
			}
			catch ( System.Threading.ThreadAbortException )
			{
			}
			catch ( Exception f )
			{
				Common.RedirectError( f, true );
			}
		}


		/// <summary>
		/// Event handler for page load event.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoad( EventArgs e )
		{
			try
			{
				base.OnLoad( e );

				// A project list without a selected e-mail channel cannot produce an opt-in form,
				// so loading stops here.
				if ( ! ((ReceiversList) Mailing.Receivers[ this.ProjectList.Name ]).Channels[ ChannelType.Email ].Selected )
				{
					throw new ApplicationException( Resource.GetString( "ErrNoEmailChannelSelected" ) );
				}

				SetSubscribedQueues();

				if ( !IsPostBack )
				{
					// The sender address is prefilled only on the first request, so a posted edit
					// is not overwritten.
					_txtCustomerEmail.Text = new ActivePlus.Web.EmailAddress( CustomerEmail ).Email;
				}
			}
			catch ( System.Threading.ThreadAbortException )
			{
			}
			catch ( Exception f )
			{
				Common.RedirectError( f, true );
			}
		}


		/// <summary>
		/// Sets up Ok and Cancel events.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnInit( EventArgs e )
		{
			base.OnInit (e);

			// Handlers are attached during init so they are in place before postback events are
			// raised.
			_sb.SaveButton.Click		+= new EventHandler( SaveButton_Click );
			_sb.CancelButton.Click		+= new EventHandler( CancelButton_Click );
		}


		/// <summary>
		/// Attaches the client-side save script to the Save button.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnPreRender( EventArgs e )
		{
			base.OnPreRender( e );

			// When onSave returns false, the browser cancels the submit and no postback happens.
			_sb.SaveButton.Attributes.Add( "onClick", "javascript:return onSave();" );
		}
		#endregion
	}
}
