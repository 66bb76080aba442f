/*
 * A Header for an account that sets its CSS class, help ID and icon in the constructor. On data
 * binding it builds its text from the bound Account's name and mailing count.
 */
using System;
using System.Web.UI;
using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Summary description for HeaderAccount.
	/// </summary>
	public class HeaderAccount : Header
	{
		#region Fields

		protected Account account;
		#endregion

		#region Constructors

		public HeaderAccount()
		{
			Attributes["class"] = "headerAccount";
			HelpID = "default.account";
			Icon = Image.AccountOpenedIcon;
		}

		#endregion
		
		#region Properties
		
		public Account Account
		{
			get {return account;}
			set {account = value;}
		}

		private Security Security
		{
			get {return account.Security;}
		}
		#endregion

		#region Methods
		
		protected override void OnDataBinding(EventArgs e)
		{
			base.OnDataBinding (e);

			if (account != null)
			{
				string sKey = null;
			
				// A count of 0 or 1 selects the singular format and 2 or more the plural one; with
				// 3 mailings, for example, "AccountHdrPluralFmt" receives the name as {0} and 3 as
				// {1}.
				if (account.Mailings.Count < 2)
					sKey = "AccountHdrSingularFmt";
				else
					sKey = "AccountHdrPluralFmt";

				Text = string.Format(welnoRen.Resources.Resource.GetString(sKey), account.Name, account.Mailings.Count);
			}
		}
		#endregion	
	}
}
