// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.SelectAllCheckBox and SelectCheckBox): row check
// boxes that belong to a "select all" box. Ticking the select-all box ticks its rows in the browser, and the server
// reads the values of the ticked rows from it. The client function AP_SelectCheckBox_IsASelectedCheckBox(id) tells
// whether any row of the select-all box with that client id is ticked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ActivePlus.Web.Controls
{
    public class SelectAllCheckBox : CheckBox
    {
        internal const string GroupAttribute = "data-selectall";
        internal readonly List<SelectCheckBox> Rows = new List<SelectCheckBox>();

        // The values of the ticked rows, in row order; a row bound again after the postback's data was read is ticked as
        // the form sent it.
        public ArrayList SelectedValues
        {
            get
            {
                ArrayList values = new ArrayList();
                foreach (SelectCheckBox row in Rows)
                    if (row.Checked || row.Page != null && row.Page.IsPostBack && row.Page.Request.Form[row.UniqueID] != null) values.Add(row.Value);
                return values;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RegisterScript(Page);
            InputAttributes["onclick"] = "AP_SelectCheckBox_SelectAll(this);";
        }

        internal static void RegisterScript(Page page)
        {
            page.ClientScript.RegisterClientScriptBlock(typeof(SelectAllCheckBox), "AP_SelectCheckBox",
                "function AP_SelectCheckBox_Rows(id){var r=[],a=document.getElementsByTagName('input');" +
                "for(var i=0;i<a.length;i++)if(a[i].getAttribute('" + GroupAttribute + "')==id)r.push(a[i]);return r;}\n" +
                "function AP_SelectCheckBox_IsASelectedCheckBox(id){var r=AP_SelectCheckBox_Rows(id);" +
                "for(var i=0;i<r.length;i++)if(r[i].checked)return true;return false;}\n" +
                "function AP_SelectCheckBox_SelectAll(all){var r=AP_SelectCheckBox_Rows(all.id);for(var i=0;i<r.length;i++)r[i].checked=all.checked;}\n" +
                "function AP_SelectCheckBox_Update(id){var r=AP_SelectCheckBox_Rows(id),all=document.getElementById(id),c=r.length>0;" +
                "for(var i=0;i<r.length;i++)c=c&&r[i].checked;if(all)all.checked=c;}\n", true);
        }
    }

    public class SelectCheckBox : CheckBox
    {
        SelectAllCheckBox _all;

        // Kept as bound, so a row bound to its index gives the index back as a number.
        public object Value
        {
            get { return ViewState["Value"] ?? string.Empty; }
            set { ViewState["Value"] = value; }
        }

        public SelectAllCheckBox SelectAllCheckBox
        {
            get { return _all; }
            set
            {
                if (_all != null) _all.Rows.Remove(this);
                _all = value;
                if (_all != null) _all.Rows.Add(this);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (_all == null) return;
            SelectAllCheckBox.RegisterScript(Page);
            InputAttributes[SelectAllCheckBox.GroupAttribute] = _all.ClientID;
            InputAttributes["onclick"] = "AP_SelectCheckBox_Update('" + _all.ClientID + "');";
        }
    }
}
