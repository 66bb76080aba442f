/*
 * Extends the base UriTextBox so that Text and DummyText can be given as resource keys. The keys
 * are kept in view state and resolved to strings at pre-render, and the dummy CSS class defaults
 * to "dummy".
 */
using System;
using System.Web.UI;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
    public class UriTextBox : ActivePlus.Web.Controls.UriTextBox
    {
        public UriTextBox()
        {
            this.DummyCssClass = "dummy";
        }

        /// <summary>
        /// This property shares its name with the Resource class, which is why that class is
        /// written out in full below.
        /// </summary>
        public string Resource
        {
            get
            {
                return (string)ViewState["Resource"];
            }
            set
            {
                ViewState["Resource"] = value;
            }
        }

        public string DummyResource
        {
            get
            {
                return (string)ViewState["DummyResource"];
            }
            set
            {
                ViewState["DummyResource"] = value;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // A non-empty key overwrites any Text set earlier, and this runs before the base
            // pre-render.
            if (!string.IsNullOrEmpty(this.Resource))
            {
                this.Text = welnoRen.Resources.Resource.GetString(this.Resource);
            }

            if (!string.IsNullOrEmpty(this.DummyResource))
            {
                this.DummyText = welnoRen.Resources.Resource.GetString(this.DummyResource);
            }

            base.OnPreRender(e);
        }
    }
}
