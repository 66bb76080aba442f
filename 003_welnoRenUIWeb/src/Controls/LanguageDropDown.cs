using System;
using System.Collections.Generic;

using System.Web.UI;
using System.Web.UI.WebControls;

using System.Globalization;
using System.Collections;

using welnoRen.Common;
using welnoRen.Language;
using welnoRen.Model;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls {
	public class LanguageDropDown : DropDownList
	{
        /// <summary>
        /// Items are keyed by the localized name and sorted by it, with the LCID text as the value.
        /// Only the first LCID for a duplicated name is kept.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);

            // There may be more than one lcid with the same name.
            // We try to avoid this setting them with the resource language.
            IList<CultureInfo> cultures = Common.GetCurrentServer().Cultures;
            int cultureCount = cultures.Count;
            SortedList lcidDesc = new SortedList(cultureCount);
            for (int i = 0; i < cultureCount; i++ )
            {
                string id = cultures[i].LCID.ToString();
                
                try
                {
                    // Language names are defined in the resources
                    // LCIDs are numbers
                    string key = welnoRen.Resources.Resource.GetString("Locale" + id);
                    if(!lcidDesc.ContainsKey(key))
                        lcidDesc.Add(key, id );
                }
                catch
                {
                    // Otherwise identifier is shown
                    lcidDesc.Add(id, id);
                }
            }

            cultureCount = lcidDesc.Count;
            ListItem[] items = new ListItem[cultureCount];
            for (int i = 0; i < cultureCount; i++)
            {   
                ListItem item =  new ListItem((string)lcidDesc.GetKey(i), (string)lcidDesc.GetByIndex(i));
                items[i] = item;
            }
            Items.AddRange(items);
        }

	}
}
