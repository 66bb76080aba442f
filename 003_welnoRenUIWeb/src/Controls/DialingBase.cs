/*
 * Base page for dialing editing steps that carries one Dialing object and a dirty flag across
 * pages. KeepDialingAndRedirect saves both to session before redirecting; the next page's OnInit
 * takes them out and clears the keys, and that page's postbacks keep them in view state through
 * SaveViewState and LoadViewState.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using welnoRen.Model;

namespace welnoRen.UI.Web.Controls
{
    public class DialingBase : ProjectPageBase
    {
        public static readonly String DialingKey = "CurrentDialing";
        public static readonly String DirtyKey = "DialingDirty";

        private Dialing _oDialing;
        private object _oDirty;

        #region Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _oDialing = (Dialing)Session[DialingKey];
            _oDirty = Session[DirtyKey];

            // Removing the keys means only the request right after KeepDialingAndRedirect receives
            // the saved dialing.
            Session.Remove(DialingKey);
            Session.Remove(DirtyKey);
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                Hashtable oState = (Hashtable)savedState;
                base.LoadViewState(oState["base"]);

                _oDialing = (Dialing)oState[DialingKey];
                // On postback this runs after OnInit, so view state wins over session;
                // SaveViewState always stores a bool, so the cast holds.
                _oDirty = (bool)oState[DirtyKey];
            }
        }

        protected override object SaveViewState()
        {
            return new Hashtable { ["base"] = base.SaveViewState(), [DialingKey] = CurrentDialing, [DirtyKey] = DialingDirty };
        }
        #endregion

        #region Protected Members
        protected Dialing CurrentDialing
        {
            get
            {
                if (_oDialing == null)
                {
                    // With nothing carried over, edits start from a clone of the mailing's Dialing
                    // rather than from that object itself.
                    _oDialing = (Dialing)Mailing.Dialing.Clone();
                }
                return _oDialing;
            }
        }

        protected bool DialingDirty
        {
            get
            {
                if (_oDirty == null)
                {
                    return false;
                }
                else
                {
                    return (bool)_oDirty;
                }
            }
            set
            {
                _oDirty = value;
            }
        }
        #endregion

        #region Methods
        protected void KeepDialingAndRedirect(String page, params String[] addParams)
        {
            Session[DialingKey] = CurrentDialing;
            Session[DirtyKey] = DialingDirty;

            ProjectItem selected = ProjectItemManager.Current.Selected;
            // Any addParams are passed on to BuildUrl together with the page, built against the
            // selected project item.
            Response.Redirect(selected.BuildUrl(page, true, addParams));
        }
        #endregion
    }
}
