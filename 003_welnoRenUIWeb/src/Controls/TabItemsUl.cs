using System.Collections.Generic;
using ActivePlus.Web.Controls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
    /// <summary>
    /// This control renders the tab's list (usually before the form).
    /// </summary>
    /// <example>
    /// You should utilize this control with <c>SelectedTab</c> and <c>TabClass</c> properties setted.
    /// Here is an example:
    /// <code>
    /// <%@ Register Assembly="welnoRen.UI.Web" Namespace="welnoRen.UI.Web.Controls" TagPrefix="welnoRen" %>
    /// <welnoRen:TabItemsUl runtat="server" id="tabs" SelectedTabIndex="1" TabClass="NavigationTab" SelectedTabClass="NavigationTabSelected">
    ///    <Tabs>
    ///        <ricerca.aspx>framebas.aspx, 'cont', 's'</ricerca.aspx>
    ///        <popolazione.aspx>framebas.aspx, 'cont', 'p'</popolazione.aspx>
    ///    </Tabs>
    /// </welnoRen:TabItemsUl>
    /// </code>
    /// </example>
    public class TabItemsUl : System.Web.UI.HtmlControls.HtmlContainerControl
    {
        private TabItemList tabs;
        private string _sTabClass;
        private string _sSelectedTabClass;

        /// <summary>
        /// Constructs a new instance.
        /// </summary>
        public TabItemsUl()
            : base("ul")
        {
            tabs = new TabItemList();
        }

        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            // The ul gets TabClass as well, the same class used for tabs that are not selected.
            Attributes["class"] = TabClass;
            // Items are added on every DataBind; binding twice would add the tabs twice.
            for (int i = 0, n = List.Count; i < n; i++)
            {
                HtmlContainerControl control = new HtmlGenericControl("li");
                // IDs follow the tab index, "li_0", "a_0" and so on, so they stay stable across
                // postbacks as long as the tab order does.
                control.ID = "li_" + i;

                // The current tab item.
                TabItem item = List[i];
                if (item.Selected)
                {
                    if (SelectedTabClass != null)
                        control.Attributes["class"] = SelectedTabClass;
                }
                else
                {
                    if (TabClass != null)
                        control.Attributes["class"] = TabClass;
                }

                HtmlAnchor a = new HtmlAnchor();
                // The anchor encodes its address when it renders (Mono), so it is given plain.
                a.HRef = item.Url;
                a.InnerText = item.Caption;
                a.ID = "a_" + i;
                control.Controls.Add(a);
                // Hidden tabs still take up space because visibility is used rather than display,
                // so the other tabs do not move.
                control.Style.Add("visibility", item.Visible ? "visible" : "hidden");

                Controls.Add(control);
            }
        }

        /// <summary>
        /// Sends server control content to a provided <see cref="T:System.Web.UI.HtmlTextWriter"></see> object, which writes the content to be rendered on the client.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            // An empty list renders nothing, not even the ul element.
            if (List.Count == 0)
                return;
            base.Render(writer);
        }

        //--

        /// <summary>
        /// Gets the current list of tabs for this control.
        /// </summary>
        /// <value>The current list of tabs for this control.</value>
        public TabItemList List
        {
            get { return tabs; }
            set { tabs = value; }
        }

        /// <summary>
        /// Gets or sets the css class applied to the selected tab.
        /// </summary>
        public string SelectedTabClass
        {
            get { return _sSelectedTabClass; }
            set { _sSelectedTabClass = value; }
        }
        /// <summary>
        /// Gets or sets the css class applied to the selectable tabs.
        /// </summary>
        public string TabClass
        {
            get { return _sTabClass; }
            set { _sTabClass = value; }
        }
    }
}
