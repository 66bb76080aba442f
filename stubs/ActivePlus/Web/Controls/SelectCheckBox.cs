// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.SelectAllCheckBox and SelectCheckBox): row check
// boxes that belong to a "select all" box. Ticking the select-all box ticks its rows in the browser, and the server
// reads the values of the ticked rows from it. The client function AP_SelectCheckBox_IsASelectedCheckBox(id) tells
// whether any row of the select-all box with that client id is ticked. A row whose select-all box is not set belongs to
// the first select-all box of the repeater (or other container) that holds it.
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
                    if (row.Ticked) values.Add(row.Value);
                for (Control c = Parent; c != null && Rows.Count == 0; c = c.Parent)
                    if (c is Repeater || c is Page)
                    {
                        foreach (SelectCheckBox row in Find<SelectCheckBox>(c))
                            if (row.Group == this && row.Ticked) values.Add(row.Value);
                        break;
                    }
                return values;
            }
        }

        internal static List<T> Find<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control c in parent.Controls)
            {
                if (c is T) found.Add((T)c);
                found.AddRange(Find<T>(c));
            }
            return found;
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

        // Ticked in the browser: also a row bound again after the post came in, as the posted form tells.
        internal bool Ticked
        {
            get { return Checked || Page != null && Page.IsPostBack && Page.Request.Form[UniqueID] != null; }
        }

        // The select-all box set, or else the first one of the nearest repeater (or the page) holding this row.
        internal SelectAllCheckBox Group
        {
            get
            {
                if (_all != null) return _all;
                for (Control c = Parent; c != null; c = c.Parent)
                    if (c is Repeater || c is Page)
                    {
                        List<SelectAllCheckBox> all = SelectAllCheckBox.Find<SelectAllCheckBox>(c);
                        return all.Count > 0 ? all[0] : null;
                    }
                return null;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            SelectAllCheckBox group = Group;
            if (group == null) return;
            SelectAllCheckBox.RegisterScript(Page);
            InputAttributes[SelectAllCheckBox.GroupAttribute] = group.ClientID;
            InputAttributes["onclick"] = "AP_SelectCheckBox_Update('" + group.ClientID + "');";
        }
    }
}
