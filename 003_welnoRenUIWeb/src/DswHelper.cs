/*
 * Static checks run on a list, or on wizard state, before a data source is accepted. They cover
 * the connection string and its tables, the selected delivery channels and their bound columns,
 * and whether a SQL query returns any columns. Receivers lists that use a script skip the checks
 * that take a list; black lists never skip them. Every failed check throws an exception whose
 * message comes from the resource strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using welnoRen.Model;
using welnoRen.Resources;
using aplib = ActivePlus;
using welnoRen.Model.Data;

namespace welnoRen.UI.Web
{
	public class DswHelper
	{
		public static void CheckConnectionString(Mailing mailing, List list)
		{
			// A null list passes without any check.
			if(list != null && !ListUseScript(list))
			{
				// Controllo connessione a database
				if (string.IsNullOrEmpty(list.ConnectionString))
					throw welnoRen.Model.Common.ResourceException(@"ErrEmptyConnectionString");

				// Verifica che esistano le tabelle indicate nel file di connessione
				mailing.DatabaseManager.GetDatabaseInfo(list, true);
			}
		}
		
		public static bool IsEmailSelected(ChannelCollection channels)
		{
			// An empty channel collection counts as email selected, so CheckFields then requires
			// an email binding.
			if(channels.Count == 0)
				return true;

			Channel channel = channels[ChannelType.Email];
			return channel != null && channel.Selected;
		}

		public static bool IsSmsSelected(ChannelCollection channels)
		{
			Channel channel = channels[ChannelType.Sms];
			return channel != null && channel.Selected;
		}

		public static void CheckFields(List list)
		{
			if(list == null || ListUseScript(list))
				return;

			CheckFields(list.Channels, list.Bindings);
		}

		public static void CheckFields(ChannelCollection channels, ColumnBindingDictionary bindings)
		{
			bool bEmail = IsEmailSelected(channels);
			// SMS counts as selected only when the license also allows it.
			bool bSms = IsSmsSelected(channels) && Common.License.Sms;

			if (!bEmail && !bSms)
				throw new ApplicationException(Resource.GetString(@"ErrChannelNotSelected"));

			if (bEmail && !bindings[BindingType.Email].IsBound)
				throw new ApplicationException(Resource.GetString(@"ErrEmailNotSelected"));

			if (bSms && !bindings[BindingType.Sms].IsBound)
				throw new ApplicationException(Resource.GetString(@"ErrSmsNotSelected"));

			bindings.Validate();
		}

		public static void CheckSql(List list)
		{
			if(list == null || ListUseScript(list))
				return;

			CheckSql(list.ConnectionString, list.SqlQuery);
		}

		public static void CheckSql(DataSourceWizardContainer container, string sSql)
		{
			// Stores the checked query on the container, using the database's ConnectionString
			// property rather than its original string.
			container.Query = DswHelper.CheckSql(container.Database.ConnectionString, sSql);
			container.EmailColumn = container.EmailColumn;
			container.FirstNameColumn = container.FirstNameColumn;
			container.LastNameColumn = container.LastNameColumn;
		}

		public static QueryInfo CheckSql(string connectString, string sql)
		{
			if (sql == null)
				throw welnoRen.Model.Common.ResourceException(@"ErrSqlString");

			// Verifica se l'sql estrae dei campi
			QueryInfo query = Common.GetCurrentMailing().DatabaseManager.GetQueryInfo(connectString, sql);
			if (query.Columns.Count == 0)
				throw welnoRen.Model.Common.ResourceException(@"ErrNoField");

			return query;
		}
		
		/// <summary>
		/// Any list that is not a BlackList is cast to ReceiversList, so any other list type throws
		/// InvalidCastException here.
		/// </summary>
		protected static bool ListUseScript(List list)
		{
			if(list is BlackList)
				return false;

			return ((ReceiversList)list).UseScript;
		}
	}
}
