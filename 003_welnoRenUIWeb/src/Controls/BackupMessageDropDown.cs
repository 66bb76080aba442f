/*
 * Drop-down with three backup choices for a mailing: No, Header only and Yes. Each item shows a
 * localized label and has the name of a MailingBackupStatus member as its value. The items are
 * added to the base list the first time Items is read. DataTextField and DataValueField always
 * report the ListItem properties Text and Value, whatever is assigned to them.
 */
using ActivePlus.Common;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.UI.Web.Constants;
using welnoRen.Common;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
	public class BackupMessageDropDown : DropDownList
	{
		#region · Protected attributes ·
		protected ListItemCollection _oMess = null;
		#endregion

		#region · Public properties ·
      public override ListItemCollection Items
      {
         get
         {
            // _oMess also marks the list as built, so the three items are added only once per
            // control instance and later reads return the same collection.
            if (_oMess == null)
            {
               _oMess = base.Items;
               _oMess.Add(new ListItem(Resource.GetString("No"), MailingBackupStatus.No.ToString()));	//"No"
               _oMess.Add(new ListItem(Resource.GetString("OptHeaderOnly"), MailingBackupStatus.Header.ToString()));  //"Header only"
               _oMess.Add(new ListItem(Resource.GetString("Yes"), MailingBackupStatus.Yes.ToString()));  //"Yes"
            }
            return _oMess;
         }
      }

      public override string DataTextField
      {
         get
         {
            return "Text";
         }
         set
         {
           base.DataTextField = value;
         }
      }
      public override string DataValueField
      {
          get
         {
            return "Value";
         }
         set
         {
            base.DataValueField = value;
         }
      }
      #endregion
   }
}
