/*
 * User control that shows a list of channels in a repeater. It adds a label to each row according
 * to the channel's type, and wires each row's move-up and move-down links to this control's own
 * public events. The caller sets DataSource and then calls DataBind, and OnDataBinding hands the
 * collection to the repeater. On postback, GetPostChannels rebuilds a ChannelCollection from the
 * checkboxes in the rows.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using welnoRen.Model;
using ActivePlus.Web.Controls;
using welnoRen.UI.Web.Controls;

namespace welnoRen.UI.Web {
    public partial class _channels : System.Web.UI.UserControl {
        /// <summary>
        /// Set through DataSource and handed to the repeater in OnDataBinding.
        /// </summary>
        private ChannelCollection _dataSource;
        protected Repeater _rptChannels;

        public event LinkClickEventHandler ChannelMoveUpClick;
        public event LinkClickEventHandler ChannelMoveDownClick;
        public event RepeaterItemEventHandler ItemDataBound;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // Forwards the repeater's ItemDataBound to subscribers of this control's ItemDataBound
            // event; += copies the delegate list as it stands at init time, so handlers added to
            // the public event later are not forwarded.
            _rptChannels.ItemDataBound += ItemDataBound;
        }

        protected override void OnDataBinding(EventArgs e) {
            base.OnDataBinding(e);
            _rptChannels.DataSource = _dataSource;
        }

        /// <summary>
        /// Adds an EmailLabel or SmsLabel to the row's _plhChannelLabel placeholder; other channel
        /// types get no label. DataItem is only set while the repeater is binding, so rows that are
        /// recreated from view state on postback get no label here.
        /// </summary>
        protected void _rptChannels_ItemCreated(object sender, RepeaterItemEventArgs e) {
            RepeaterItem item = e.Item;
            ListItemType type = item.ItemType;
            if (type == ListItemType.Item || type == ListItemType.AlternatingItem) {
                //Getting label
                PlaceHolder plhLabel = item.FindControl("_plhChannelLabel") as PlaceHolder;
                if (plhLabel != null) {
                    Channel c = item.DataItem as Channel;
                    if (c != null) {
                        DataSourceLabel l;
                        switch (c.Type) {
                            case ChannelType.Email:
                                l = new EmailLabel();
                                break;
                            case ChannelType.Sms:
                                l = new SmsLabel();
                                break;
                            default:
                                l = null;
                                break;
                        }
                        if (l != null) {
                            plhLabel.Controls.Add(l);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set for each row as it is bound: an Item row (index 0, 2, ...) gets "rptaltitem" and an
        /// AlternatingItem row gets "rptitem", so the field holds the value for the row bound last.
        /// </summary>
        protected string _cssClass = "rptitem";
        protected void _rptChannels_ItemDataBound(object sender, RepeaterItemEventArgs e) {
            RepeaterItem item = e.Item;
            ListItemType type = item.ItemType;
            if (type == ListItemType.Item || type == ListItemType.AlternatingItem) {
                _cssClass = (type == ListItemType.Item) ? "rptaltitem" : "rptitem";
                MoveTable mt = item.FindControl("_mt") as MoveTable;
                if (mt != null) {
                    string itemIndex = item.ItemIndex.ToString();
                    // Both links raise this control's public events, and ClickParam carries the
                    // row index as text, for example "2" for the third row, so a handler can tell
                    // which channel to move.
                    mt.MoveUpLink.Click += ChannelMoveUpClick;
                    mt.MoveDownLink.Click += ChannelMoveDownClick;
                    mt.MoveDownLink.ClickParam = mt.MoveUpLink.ClickParam = itemIndex;
                }
            }
        }

        public ChannelCollection DataSource {
            get { return _dataSource; }
            set { _dataSource = value; }
        }

        /// <summary>
        /// Reads the _chk checkbox of every repeater row. Its "name" attribute is parsed
        /// case-insensitively as a ChannelType and paired with the checked state. Rows without the
        /// checkbox are skipped, and a name that matches no ChannelType member makes Enum.Parse
        /// throw.
        /// </summary>
        public ChannelCollection GetPostChannels() {
            RepeaterItemCollection items = _rptChannels.Items;
            int itemsCount = items.Count;
            ChannelCollection toRet = new ChannelCollection(items.Count);

            for (int i = 0; i < itemsCount; i++) {
                CheckBox cb = items[i].FindControl("_chk") as CheckBox;
                if (cb != null) {
                    Channel c = new Channel((ChannelType) Enum.Parse(typeof(ChannelType), cb.Attributes["name"], true), cb.Checked);
                    toRet.Add(c);
                }
            }

            return toRet;
        }
    }
}
