/*
 * A list of tabs that caches, for one request, the selected project item's tabs and the selected
 * tab, both in HttpContext.Items.
 */
using System.Collections.Generic;
using System.Web;

namespace welnoRen.UI.Web
{
    public sealed class TabItemList : List<TabItem>
    {
		static string CurrentKey = "welnoRen.UI.Web.Controls.TabItemList.Current";
		static string TabItemListSelected = "welnoRen.UI.Web.Controls.ProjectItem.SelectedTab";

        public TabItemList()
        {
        }

        public static TabItemList Current
		{
			get
			{
				System.Collections.IDictionary itemsCollection = HttpContext.Current.Items;
				TabItemList tabItemList = (TabItemList)itemsCollection[CurrentKey];
				if(tabItemList == null)
				{
					// Built from the selected project item once per request, and later reads
					// return the same list.
					tabItemList = ProjectItemManager.Current.Selected.Tabs;
					itemsCollection[CurrentKey] = tabItemList;
				}
				return tabItemList;
			}
        }

		public TabItem Selected
		{
			get
			{
				System.Web.HttpContext context = System.Web.HttpContext.Current;
				System.Collections.IDictionary itemsCollection = context.Items;
				// The cache key is static, so within one request the first list to resolve
				// Selected fixes the tab that every TabItemList returns.
				TabItem tabItem = (TabItem)itemsCollection[TabItemListSelected];
				if(tabItem == null)
				{
					string tabToSelect = context.Request.QueryString["tab"];
					// An empty list returns null and caches nothing. Otherwise the tab named by
					// the query wins, ignoring case, with the first tab as the fallback.
					if(this.Count > 0){
						foreach(TabItem i in this)
						{
							if(string.Compare(i.Name, tabToSelect, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
							{
								tabItem = i;
								break;
							}
						}

						if(tabItem == null)
						{
							tabItem = this[0];
						}
						itemsCollection[TabItemListSelected] = tabItem;
					}
				}
				return tabItem;
			}
		}
    }
}
