/*
 * Edits a delivery status notification condition: whether the message must be a DSN, which
 * notification kinds count, and an optional status pattern. Saving copies the radio buttons,
 * checkboxes and status choice onto the current condition, and rejects a DSN condition with no
 * kind ticked. The status list is built once per page instance. It ends with a custom entry whose
 * empty value tells Save to take the typed status instead. GetDsnSelectedValue maps the stored
 * status back to a list entry for display, and client scripts refresh the form when the boxes and
 * the list change.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using ActivePlus.Web;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Controls;
using TextBox = welnoRen.UI.Web.Controls.TextBox;

namespace welnoRen.UI.Web
{
	public class conditiondsn : ConditionBase
	{
		protected RadioButton _rbNotDsn;
		protected RadioButton _rbDsn;
		protected CheckBox _chkDelivered;
		protected CheckBox _chkFailed;
		protected CheckBox _chkRelayed;
		protected CheckBox _chkDelayed;
		protected CheckBox _chkExpanded;
		protected CheckBox _chkAny;
        protected CheckBox _chkStatus;
        protected DropDownList _ddlStatus;
        protected HtmlGenericControl _divCustomStatus;
        protected TextBox _txtStatus;

		/// <summary>
		/// Cache for DsnStatuses, filled on first read.
		/// </summary>
		private ListItemCollection _oDsns;

		private const string RefreshFunction = "refreshUI();";
        private const string ToggleFunction = "toggleStatus();";

		protected DsnCondition Condition
		{
			get
			{
				return CurrentCondition as DsnCondition;
			}
		}

		protected void Page_Init(object sender, EventArgs e)
		{
			_sb.SaveButton.Click += new EventHandler(SaveCondition_Click);
		}
		private void SaveCondition_Click(object sender, EventArgs e)
		{
			try
			{
				Condition.Dsn = _rbDsn.Checked;
				if (Condition.Dsn)
				{
					// With DSN chosen, at least one kind must be ticked; otherwise the error is
					// thrown and handled by RedirectError below.
					if (!_chkAny.Checked && !_chkDelayed.Checked && !_chkDelivered.Checked && !_chkExpanded.Checked && !_chkFailed.Checked && !_chkRelayed.Checked)
						throw new ApplicationException(Resource.GetString("ErrDsnNotSelected"));

					Condition.Any = _chkAny.Checked;
					// Any overrides the single kinds, so they are all cleared rather than saved
					// alongside it.
					if (Condition.Any)
					{
						Condition.Delayed = Condition.Delivered = Condition.Expanded = Condition.Failed = Condition.Relayed = false;
					}
					else
					{
						Condition.Delayed = _chkDelayed.Checked;
						Condition.Delivered = _chkDelivered.Checked;
						Condition.Expanded = _chkExpanded.Checked;
						Condition.Failed = _chkFailed.Checked;
						Condition.Relayed = _chkRelayed.Checked;
					}

                    if (_chkStatus.Checked)
                    {
                        // The custom entry has an empty value, so an empty selection means the
                        // typed text is the status.
                        if (_ddlStatus.SelectedValue == string.Empty)
                        {
                            Condition.DsnStatus = _txtStatus.Text;
                        }
                        else
                        {
                            Condition.DsnStatus = _ddlStatus.SelectedValue;
                        }
                    }
                    else
                    {
                        // With the status box unchecked, the stored status is cleared.
                        Condition.DsnStatus = string.Empty;
                    }
				}
				else
				{
					// A non-DSN condition clears every kind flag; DsnStatus keeps its earlier
					// value.
					Condition.Any = Condition.Delayed = Condition.Delivered = Condition.Expanded = Condition.Failed = Condition.Relayed = false;
				}
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Ignore this exception
			}
			catch (Exception ex)
			{
				Common.RedirectError(ex);

			}
		}
		protected void Page_PreRender(object sender, EventArgs e)
		{
			if (this.Condition.Dsn)
				_rbDsn.Focus();
			else
				_rbNotDsn.Focus();

			_sb.RegisterControl(_rbDsn);
			_sb.RegisterControl(_rbNotDsn);
			_sb.RegisterControl(_chkAny);
			_sb.RegisterControl(_chkDelayed);
			_sb.RegisterControl(_chkDelivered);
			_sb.RegisterControl(_chkExpanded);
			_sb.RegisterControl(_chkFailed);
			_sb.RegisterControl(_chkRelayed);
            _sb.RegisterControl(_chkStatus);
            _sb.RegisterControl(_ddlStatus);
            _sb.RegisterControl(_txtStatus);

			Javascript.AppendToAttribute(_rbNotDsn, "onclick", RefreshFunction);
			Javascript.AppendToAttribute(_rbDsn, "onclick", RefreshFunction);
			Javascript.AppendToAttribute(_chkAny, "onclick", RefreshFunction);
            // toggleStatus() runs when the status box or the status list changes; refreshUI() runs
            // when a DSN radio button or Any is clicked.
            Javascript.AppendToAttribute(_ddlStatus, "onchange", ToggleFunction);
            Javascript.AppendToAttribute(_chkStatus, "onclick", ToggleFunction);
		}

        protected ListItemCollection DsnStatuses
        {
            get
            {
                if (_oDsns == null)
                {
                    ListItemCollection ret = new ListItemCollection();

                    // Each label shows the pattern followed by a localized description in
                    // brackets; the item value is the bare pattern.
                    string text = "{0} ({1})";
                    ret.Add(new ListItem(String.Format(text, "4.*.*", Resource.GetString("OptIncCondDsnStatusTemporaryLbl")), "4.*.*"));
                    ret.Add(new ListItem(String.Format(text, "5.*.*", Resource.GetString("OptIncCondDsnStatusPermanentLbl")), "5.*.*"));
                    ret.Add(new ListItem(String.Format(text, "5.1.*", Resource.GetString("OptIncCondDsnStatusAddressLbl")), "5.1.*"));
                    // This must stay the entry with an empty value, since both Save and
                    // GetDsnSelectedValue rely on that.
                    ret.Add(new ListItem(Resource.GetString("OptIncCondDsnStatusCustomLbl"), string.Empty));
                    _oDsns = ret;
                }
                return _oDsns;
            }
        }

        protected string GetDsnSelectedValue()
        {
            string status = Condition.DsnStatus;

            // With no stored status the first entry, 4.*.*, is selected. A status found in the
            // list selects that entry. Any other text, for example 5.7.1, gives an empty string,
            // which selects the custom entry.
            if (string.IsNullOrEmpty(status))
            {
                if (DsnStatuses.Count > 0)
                {
                    return DsnStatuses[0].Value;
                }
            }
            else
            {
                ListItem item = DsnStatuses.FindByValue(status);
                if (item != null)
                {
                    return item.Value;
                }
            }

            return string.Empty;
        }

    }
}
