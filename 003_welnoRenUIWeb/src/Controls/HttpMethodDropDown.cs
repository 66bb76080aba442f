/*
 * Drop-down offering GET and then POST, with the lowercase values get and post and localized
 * labels. Items returns its own collection, built once per instance, instead of the base list.
 * SelectedValue and SelectedItem fall back to the first entry, get, when a value is not among
 * them.
 */
using System.Web;
using System.Web.UI.WebControls;

using welnoRen.UI.Web;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
	public class HttpMethodDropDown : DropDownList
	{
		#region · Private constants ·
		private const string MethodPost = "post";
		private const string MethodGet = "get";
		#endregion

		#region · Protected attributes ·
		protected ListItemCollection _oMethods = null;
		#endregion

		#region · Public properties ·
		#region Items
		public override ListItemCollection Items
		{
			get
			{
				// The problem is that the item list can change dinamically given a different configuration.
				
				if(_oMethods == null)
				{
					// A new collection is used here, so the items live only in _oMethods and not
					// in base.Items.
					_oMethods = new ListItemCollection();
					_oMethods.Add(new ListItem(Resource.GetString("ContentHttpGetLbl"), MethodGet));
                              _oMethods.Add(new ListItem(Resource.GetString("ContentHttpPostLbl"), MethodPost));
               }

               return _oMethods;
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
				// Example: setting "put" selects "get". Because the list is never empty,
				// base.SelectedValue always receives get or post.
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
				// Looks the item up in the overridden Items by value and returns the first item,
				// get, when nothing matches.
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
