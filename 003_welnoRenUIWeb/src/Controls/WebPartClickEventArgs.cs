/*
 * Carries the name of the clicked web part item, which is the postback argument, as a read-only
 * value.
 */
using System;

namespace welnoRen.UI.Web.Controls
{
    public sealed class WebPartClickEventArgs : EventArgs
    {
        private readonly string clickedItem;
        public WebPartClickEventArgs(string clickedItem)
        {
            this.clickedItem = clickedItem;
        }
        public string ClickedItem
        {
            get
            {
                return this.clickedItem;
            }
        }
    }
}
