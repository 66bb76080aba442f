/*
 * Drop-down of the character sets known to the current server's charset manager. Each displayable
 * charset shows its description and has its code page as the value. The list is built once, on the
 * first read of Items, and is sorted by description. When a value is not in the list,
 * SelectedValue and SelectedItem fall back to the first item, so a selection always exists while
 * any charset is listed.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;

using welnoRen.Model;
using welnoRen.Common;

namespace welnoRen.UI.Web.Controls
{
   public class CharsetDropDown : DropDownList
   {
      #region · Protected attributes ·
      protected ListItemCollection _oCharsets = null;
      #endregion

      #region · Public properties ·
      #region Items
      public override ListItemCollection Items
      {
         get
         {
            // The problem is that the item list can change dinamically given a different configuration.
            if (_oCharsets == null)
            {
               // Mono's ListControl selects among its own item list, so the charsets go there.
               _oCharsets = base.Items;
               ICollection charsets = null;
               // If reading the charsets throws, the exception goes to RedirectError. If control
               // comes back here, charsets is still null and no items are added.
               try
               {
                  charsets = (ICollection)Common.GetCurrentServer().CharsetManager.Charsets.Values;
               }
               catch (Exception exc)
               {
                  Common.RedirectError(exc);
               }

               // SortedList orders its entries by the description key. Add throws
               // ArgumentException if two displayable charsets share the same description.
               SortedList sort = new SortedList();
               if(charsets !=null)
               {
                  foreach (Charset charset in charsets)
                  {
                     if (charset.Displayable)
                     {
                        sort.Add (charset.Description, charset);
                     }
                  }
               }

               foreach(Charset charset in sort.Values)
               {
                  // The value is the code page as decimal text; for example, a code page of 1252
                  // becomes "1252".
                  _oCharsets.Add(new ListItem(charset.Description, charset.CodePage.ToString()));
               }
            }

            return _oCharsets;
         }
      }
      #endregion
		#region TextField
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
		#endregion
		#region ValueField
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
		#region SelectedValue
		public override string SelectedValue
		{
			get
			{
				return base.SelectedValue;
			}
			set
			{
				// Example: with items "1252" and "850", setting "437" selects "1252". With an
				// empty list, the value is passed to the base class unchanged.
				if(this.Items.FindByValue(value) == null && this.Items.Count > 0)
				{
					value = this.Items[0].Value;
				}
				base.SelectedValue = value;
			}
		}
		#endregion
		#region SelectedItem
		public override ListItem SelectedItem
		{
			get
			{
				// Looks the item up by value instead of trusting base.SelectedItem. If no item
				// matches, the first item is returned, and null only when the list is empty.
				ListItem item = this.Items.FindByValue(this.SelectedValue);
				if(item != null)
				{
					return item;
				}
				else if(this.Items.Count > 0)
				{
					return this.Items[0];
				}
				else
				{
					return null;
				}
			}
		}
		#endregion
		#endregion
	}
}
