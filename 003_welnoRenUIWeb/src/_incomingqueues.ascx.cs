/*
 * Lists the current mailing's incoming queue subscriptions in a repeater, giving rows alternating
 * CSS classes and optionally focusing the checkbox in the first row. The queue list is fetched
 * lazily and cached in the control. The repeater's ItemDataBound handler, attached in OnInit, does
 * the per-row styling and focus work.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.UI.Web.Controls;
using ActivePlus.Web;
using WebControls = System.Web.UI.WebControls;
using System.Collections.Generic;

namespace welnoRen.UI.Web
{
	public class _incomingqueues : System.Web.UI.UserControl
    {
        protected string _cssClass;
        protected IList<IncomingQueueSubscription> _queues;
        protected bool _focus;
        protected WebControls.Repeater _rptQueues;

        #region Event Handlers
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            _rptQueues.ItemDataBound += new RepeaterItemEventHandler(_rptQueues_ItemDataBound);
        }
        #endregion

        #region Properties
        public IList<IncomingQueueSubscription> CurrentIncomingQueues
        {
            get
            {
                // Loaded once per control instance; later reads return the cached list.
                if (_queues == null)
                    _queues = Common.GetCurrentMailing().MessageProcessor.IncomingQueueSubscriptions;

                return _queues;
            }
        }

        public RepeaterItemCollection Items
        {
            get
            {
                return _rptQueues.Items;
            }
        }

        public bool Focused
        {
            get
            {
                return _focus;
            }
            set
            {
                _focus = value;
            }
        }
        #endregion

        private void _rptQueues_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            RepeaterItem item = e.Item;
            // Header and alternating rows get rptitem and plain rows get rptaltitem; footer and
            // separator rows leave the last value in place.
            switch (item.ItemType)
            {
                case ListItemType.Header:
                case ListItemType.AlternatingItem:
                    _cssClass = "rptitem";
                    break;
                case ListItemType.Item:
                    _cssClass = "rptaltitem";
                    break;
            }

            // Only the first plain data row (index 0) is considered, and only its direct child
            // controls are searched; the first CheckBox found gets focus.
            if (Focused && item.ItemType == ListItemType.Item && item.ItemIndex == 0)
            {
                foreach (Control c in e.Item.Controls)
                {
                    if (c is WebControls.CheckBox)
                    {
                        c.Focus();
                        break;
                    }
                }
            }
        }
    }
}
