/*
 * Base control that renders a captioned box of items. An enabled item becomes a link whose href
 * runs either the item's ClientEvent or a postback to this control that carries the item name, and
 * RaisePostBackEvent turns that postback into a Click event with the same name. Name, DisplayMode,
 * Enabled and Items are plain fields, not view state, so subclasses rebuild them on each request,
 * as TrackingWebPart does in DataBind. In horizontal mode the output gets an extra wrapping div.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using ActivePlus.Web;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
	public class WebPart : Control, IPostBackEventHandler
    {
        /// <summary>
        /// Client script templates for callers. {0} is passed to
        /// AP_SelectCheckBox_IsASelectedCheckBox; when that is false an alert shows {1}, otherwise
        /// {2} runs. Doubled braces stay literal.
        /// </summary>
        public const string ActionOnSelectFmt = "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else {{{2}}}";
        /// <summary>
        /// As ActionOnSelectFmt, but the action {3} runs only if the condition {2} is also true.
        /// </summary>
        public const string ActionAndConfirmOnSelectFmt = "if (!AP_SelectCheckBox_IsASelectedCheckBox('{0}')) {{alert('{1}');}} else if({2}) {{{3}}}";
        public const string ConfirmForAllFmt = "if ({0}) {{{1}}}";
        /// <summary>
        /// The action {2} runs only when both conditions {0} and {1} are true.
        /// </summary>
        public const string DoubleConfirmForAllFmt = "if ({0} && {1}) {{{2}}}";

        #region Events

        public event WebPartClickEventHandler Click;
        public event EventHandler StateChanged;

        #endregion

        #region Fields

		private string _sName;
        private bool _bEnabled = true;
        private WebPartItemCollection items;

        private DisplayMode _displayMode;
		#endregion
        public void RaisePostBackEvent(string eventArgument)
        {
            // The argument is the item name placed in the postback reference by
            // GetDefaultClientEvent.
            WebPartClickEventArgs e = new WebPartClickEventArgs(eventArgument);
            this.OnClick(e);
        }

        protected virtual void OnClick(WebPartClickEventArgs e)
        {
            if (this.Click != null)
            {
                this.Click(this, e);
            }
        }
        protected virtual void OnStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name 
		{
			get
			{
				return _sName;
			}
			set
			{
				_sName = value;
			}
		}

		/// <summary>
		/// Gets or sets the DisplayMode.
		/// </summary>
		/// <value>The DisplayMode.</value>
		public DisplayMode DisplayMode 
		{
			get
			{
				return _displayMode;
			}
			set
			{
				_displayMode = value;
			}
		}

        /// <summary>
        /// Gets or sets the Items.
        /// </summary>
        /// <value>The Items.</value>
        public WebPartItemCollection Items
        {
            get
            {
                // Created on first read; assigning null makes the next read return a new empty
                // collection.
                if (this.items == null)
                {
                    this.items = new WebPartItemCollection();
                }
                return this.items;
            }
            set
            {
                this.items = value;
            }
        }

		/// <summary>
		/// Gets or sets the Enabled property.
		/// </summary>
		/// <value>The Enabled property.</value>
        public bool Enabled
		{
			get
			{
                return this._bEnabled;
			}
			set
			{
                this._bEnabled = value;
			}
		}

        public string GetDefaultClientEvent(WebPartItem oItem)
        {
            // Returns null when the control is not on a page. A null item name becomes an empty
            // postback argument.
            if (this.Page == null)
            {
                return null;
            }
            else
            {
                return this.Page.ClientScript.GetPostBackEventReference(this, oItem.Name ?? string.Empty);
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!Visible)
            {
                return;
            }

            bool bIsHorizontal = this.DisplayMode == DisplayMode.Horizontal;
            if (bIsHorizontal)
            {
                writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Class, "horizontalWebPart");
                writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
            }

            writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Class, "webPart");
            writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
            
            RenderHeader(writer);

            // Items with Visible false are left out entirely, while disabled items are still
            // drawn.
            ArrayList items = GetVisibleItems();
            for (int iItem = 0; iItem < items.Count; iItem++)
            {
                WebPartItem oItem = (WebPartItem)items[iItem];
                RenderItem(writer, oItem);
            }

            writer.RenderEndTag();

            if (bIsHorizontal)
            {
                writer.RenderEndTag();
            }
        }

        protected void RenderHeader(HtmlTextWriter writer)
        {
            writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Class, "webPartHeader");
            writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);
            // The caption is HTML-encoded, so markup in Name shows as text.
            writer.Write(ActivePlus.Web.HttpUtility.HtmlEncode(this.Name));
            writer.RenderEndTag();
        }

        protected void RenderItem(HtmlTextWriter writer, WebPartItem item)
        {
            bool enabled = item.Enabled && this.Enabled;
            // Example: an enabled item in a disabled part gets "webPartItemDisabled" and no link.
            string sClass = enabled ? "webPartItem" : "webPartItemDisabled";
            writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Class, sClass);
            writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Div);

            RenderItemAnchor(writer, item, enabled);
            
            writer.RenderEndTag();
        }

        protected void RenderItemAnchor(HtmlTextWriter writer, WebPartItem item, bool enabled)
        {
            if (enabled)
            {
                if (!string.IsNullOrEmpty(item.Title))
                {
                    // The third argument asks the writer to encode the title.
                    writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Title, item.Title, true);
                }

                // A custom ClientEvent takes precedence over the default postback. If both are
                // null, the href is just "javascript:".
                string sClientClick = item.ClientEvent ?? this.GetDefaultClientEvent(item);

                writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Href, "javascript:" + sClientClick);
                writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.A);

                RenderItemImage(writer, item, true);
                RenderItemText(writer, item, true);
                
                writer.RenderEndTag();
            }
            else
            {
                RenderItemImage(writer, item, false);
                RenderItemText(writer, item, false);
            }
        }

        protected static void RenderItemText(HtmlTextWriter writer, WebPartItem item, bool enabled)
        {
            writer.Write("&nbsp;");
            writer.Write(ActivePlus.Web.HttpUtility.HtmlEncode(item.Text));
        }

        protected static void RenderItemImage(HtmlTextWriter writer, WebPartItem item, bool enabled)
        {
            if (item.Icon != null)
            {
                // A disabled item falls back to Icon when it has no DisabledIcon, and no image is
                // drawn at all when Icon is null.
                string sImage = (!enabled && item.DisabledIcon != null) ? item.DisabledIcon : item.Icon;
                writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Src, sImage);
                writer.AddAttribute(System.Web.UI.HtmlTextWriterAttribute.Alt, string.Empty);
                writer.RenderBeginTag(System.Web.UI.HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
        }

        protected ArrayList GetVisibleItems()
        {
            ArrayList visibleItems = new ArrayList();
            
            foreach (WebPartItem item in this.Items)
            {
                if (item.Visible)
                {
                    visibleItems.Add(item);
                }
            }
            
            return visibleItems;
        }
    }
}
