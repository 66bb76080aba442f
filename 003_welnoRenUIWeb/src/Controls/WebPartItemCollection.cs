/*
 * A list of web part items with a lookup by item name.
 */
using System.Collections.Generic;

namespace welnoRen.UI.Web.Controls
{
    public class WebPartItemCollection : List<WebPartItem>
    {
        public WebPartItem this[string name]
        {
            get
            {
                return GetByName(name);
            }
        }

        private WebPartItem GetByName(string name)
        {
            foreach (WebPartItem item in this)
            {
                // The comparison ignores case; the first match wins and null is returned when
                // nothing matches.
                if (string.Compare(name, item.Name, true) == 0)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
