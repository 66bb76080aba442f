/*
 * Renders a div holding an "unsaved changes" warning and a bar of buttons, Save and Cancel by
 * default. Whether it shows is governed by _bCanModify. DataBind sets that flag from the current
 * account's ModifyMailings right, unless Register or the Visible setter has already turned it on.
 * In OnPreRender it registers the script function setSaveBarDirty() once per page. That function
 * reveals the warning. The call is then appended to a client event on each registered control,
 * with the event chosen by control type. Subclasses swap the button instances in their
 * constructors and change how visibility is decided.
 */
namespace welnoRen.UI.Web.Controls;

using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ActivePlus.Web;
using ActivePlus.Web.Controls;

using welnoRen.Model;
using welnoRen.Resources;
using welnoRen.UI.Web.Constants;

using Image = welnoRen.UI.Web.Constants.Image;
using Common = welnoRen.UI.Web.Common;

/// <summary>
/// The standard control for 'saving' a page. It shows a warning that changes have not been saved
/// whenever a registered form field is changed.
/// </summary>
public class SaveBar : CompositeControl
{
	/// <summary>
	/// The client script block is registered under this key for type SaveBar, so a second bar on
	/// the same page does not emit a second definition.
	/// </summary>
	protected static readonly string SaveBarScriptKey = "SaveBarScript";
	protected static readonly string KeyPressScriptKey = "KeyPress";

	/// <summary>
	/// {0} receives DirtyFunctionCall, giving "function setSaveBarDirty() {...}"; {1} is the
	/// warning label's client ID; doubled braces emit literal braces.
	/// </summary>
	internal static readonly string SaveBarScriptFmt =
		"function {0} {{\r\n" +
		"    document.getElementById('{1}').style.display = 'inline';\r\n" +
		"    return true;\r\n" +
		"}}";

	private const string DirtyFunctionName = "setSaveBarDirty";

	public const string DefaultSaveButtonID = "Save";
	public const string DefaultCancelButtonID = "Cancel";

	private Label _lblWarning;
	protected RollOverButton _btnSave;
	protected RollOverButton _btnCancel;
	protected bool _bDirty;
	protected ControlCollection _oButtons;
	protected Dictionary<IAttributeAccessor, string> _oRegisteredControls;
	protected bool _bCanModify;

	public SaveBar()
	{
		// Both start false, so the bar stays hidden until DataBind, Register or the Visible setter
		// enables it.
		_bDirty = _bCanModify = false;
		_btnSave = new SaveButton();
		_btnSave.ID = DefaultSaveButtonID;
		_btnCancel = new CancelButton();
		_btnCancel.ID = DefaultCancelButtonID;
	}

	public override void DataBind()
	{
		// The account is consulted only while the flag is still false, so an earlier Register or
		// Visible = true survives binding; a null account leaves it false.
		if (!_bCanModify)
		{
			Account currentAccount = Common.GetCurrentAccount();
			_bCanModify = currentAccount != null && currentAccount.Security.ModifyMailings;
		}
		base.DataBind();
	}

	protected override HtmlTextWriterTag TagKey
	{
		get { return HtmlTextWriterTag.Div; }
	}

	/// <summary>
	/// Visible reads and writes the permission flag, not the base property, so setting Visible to
	/// true also enables the warning and the client script.
	/// </summary>
	public override bool Visible
	{
		get { return _bCanModify; }
		set { _bCanModify = value; }
	}

	protected override void CreateChildControls()
	{
		base.CreateChildControls();

		BuildSaveBar();
	}

	protected override void OnPreRender(EventArgs e)
	{
		base.OnPreRender(e);

		if (_bCanModify)
		{
			// The text is rebuilt here from the current SaveButton text, so a subclass or page
			// that renamed the button gets the right message.
			LblWarning.Text =
				"&nbsp;" + HttpUtility.HtmlEncode(
				                   String.Format(Resource.GetString("MsgPageChangesNotSavedFmt"), SaveButton.Text));
			// A server-side Dirty flag shows the warning at once, for instance after a postback;
			// otherwise it stays hidden until the script runs.
			LblWarning.Style.Add(HtmlTextWriterStyle.Display, Dirty ? "block" : "none");

			// script for showing warning, and attaching to controls
			Type scriptType = typeof (SaveBar);
			ClientScriptManager oCsm = Page.ClientScript;
			if (!oCsm.IsClientScriptBlockRegistered(scriptType, SaveBarScriptKey))
			{
				oCsm.RegisterClientScriptBlock(scriptType, SaveBarScriptKey,
				                               Javascript.EmbedInPage(String.Format(SaveBarScriptFmt,
				                                                                    DirtyFunctionCall, LblWarning.ClientID)));
			}

			if (_oRegisteredControls != null)
			{
				// Each control keeps the handler it was registered with, usually
				// DirtyFunctionCall, and the event it is attached to depends on its type.
				foreach (IAttributeAccessor c in _oRegisteredControls.Keys)
				{
					string sHandler = _oRegisteredControls[c];
					if (c is EmailTextBox)
					{
						var emailTextBox = (EmailTextBox)c;
						if (emailTextBox.EnhancedView)
						{
							// need to trigger when the email view is saved, since onchange won't get called
							Javascript.AppendToAttribute(emailTextBox.OkButton, "href", sHandler);
						}
						Javascript.AppendToAttribute(emailTextBox, "onchange", sHandler);
					}
					else if (c is CheckBox || c is HtmlInputButton)
					{
						Javascript.AppendToAttribute(c, "onclick", sHandler);
					}
					else if (c is CalendarPopup && ((Control)c).Controls.Count == 2)
					{
						var ctrl = (Control)c;
						Javascript.AppendToAttribute((TextBox)ctrl.Controls[0], "onchange", sHandler);
						Javascript.AppendToAttribute((HyperLink)ctrl.Controls[1], "onclick", sHandler);
					}
					else if (c is TableCell)
					{
						Javascript.AppendToAttribute(c, "onmousedown", sHandler);
					}
					else
					{
						// Any other control falls back to onchange.
						Javascript.AppendToAttribute(c, "onchange", sHandler);
					}
				}
			}
		}
	}

	public static string DirtyFunction
	{
		get { return DirtyFunctionName; }
	}

	public static string DirtyFunctionCall
	{
		get { return String.Format("{0}()", DirtyFunctionName); }
	}

	/// <summary>
	/// Built once on first access, so replacements of _btnSave or _btnCancel made in subclass
	/// constructors are already in place when it is read.
	/// </summary>
	protected virtual ControlCollection Buttons
	{
		get
		{
			if (_oButtons == null)
			{
				_oButtons = new ControlCollection(this);
				_oButtons.Add(_btnSave);
				_oButtons.Add(_btnCancel);
			}
			return _oButtons;
		}
	}

	public RollOverButton SaveButton
	{
		get { return _btnSave; }
	}

	public RollOverButton CancelButton
	{
		get { return _btnCancel; }
	}

	public bool Dirty
	{
		get { return _bDirty; }
		set { _bDirty = value; }
	}

	public void RegisterControl(IAttributeAccessor control)
	{
		RegisterControl(control, DirtyFunctionCall);
	}

	/// <summary>
	/// The dictionary's Add throws ArgumentException if the same control is registered twice.
	/// </summary>
	public void RegisterControl(IAttributeAccessor control, string functionCall)
	{
		if (_oRegisteredControls == null)
		{
			_oRegisteredControls = new Dictionary<IAttributeAccessor, string>();
		}
		_oRegisteredControls.Add(control, functionCall);
	}

	public void Register()
	{
		_bCanModify = true;
	}

	/// <summary>
	/// Created lazily so BuildSaveBar and OnPreRender share one label and one client ID.
	/// </summary>
	private Label LblWarning
	{
		get
		{
			if (_lblWarning == null)
			{
				_lblWarning = new Label();
				_lblWarning.ID = "_lblWarning";
				_lblWarning.Text =
					ActivePlus.Web.Controls.HtmlEncoder.Enc(" " +
					                                   String.Format(Resource.GetString("MsgPageChangesNotSavedFmt"), SaveButton.Text));
				_lblWarning.CssClass = "warning";
			}
			return _lblWarning;
		}
	}

	private void BuildSaveBar()
	{
		Controls.Clear();

		var div = new HtmlDiv();
		// View state is off for the whole bar, so the warning's display and text are rebuilt on
		// every request.
		EnableViewState = false;

		// The label is only added if the flag is already true when child controls are created.
		if (_bCanModify)
		{
			div.Controls.Add(LblWarning);
		}

		var bb = new ButtonBar();
		// Separators go only between buttons, e.g. three buttons give button, space, button,
		// space, button.
		for (int z = 0; z < Buttons.Count; z++)
		{
			bb.Controls.Add(Buttons[z]);
			// HACK! Never add last separator to avoid empty table cell.
			if (z + 1 < Buttons.Count)
			{
				bb.Controls.Add(new HtmlWhitespace());
			}
		}
		div.Controls.Add(bb);
		Controls.Add(div);
	}
}

/// <summary>
/// Always visible; DataBind shows the test button only when the flag ends up true, while Cancel
/// stays visible.
/// </summary>
public class TestBar : SaveBar
{
	public TestBar()
	{
		_btnSave = new TestButton();
	}

	public override void DataBind()
	{
		base.DataBind();
		_btnSave.Visible = _bCanModify;
	}

	public override bool Visible
	{
		get { return true; }
	}
}

/// <summary>
/// Like TestBar but with an OK button; its subclasses change only the button being shown.
/// </summary>
public class OkBar : SaveBar
{
	public OkBar()
	{
		_btnSave = new OkButton();
	}

	public override void DataBind()
	{
		base.DataBind();
		_btnSave.Visible = _bCanModify;
	}

	public override bool Visible
	{
		get { return true; }
	}
}

public class NextBar : OkBar
{
	public NextBar()
	{
		_btnSave = new NextButton();
	}
}

public class GenerateBar : OkBar
{
	public GenerateBar()
	{
		_btnSave = new RollOverButton(Resource.GetString("Generate"), Image.WizardIcon);
	}
}

public class SendBar : OkBar
{
	public SendBar()
	{
		_btnSave = new RollOverButton(Resource.GetString("Send"), Image.WizardIcon);
	}
}

public class OpenBar : OkBar
{
	public OpenBar()
	{
		_btnSave = new RollOverButton(Resource.GetString("Open"), Image.WizardIcon);
	}
}

public class SaveRecordBar : OkBar
{
	public SaveRecordBar()
	{
		_btnSave = new SaveButton();
	}
}

/// <summary>
/// Each button's visibility comes from its own log permission, and the bar is visible if either is
/// granted; a null account hides both.
/// </summary>
public class LogBar : SaveBar
{
	private readonly bool _bCanDownload;
	private readonly bool _bCanClear;

	public LogBar()
	{
		_bCanDownload = _bCanClear = false;
		Account acct = Common.GetCurrentAccount();
		if (acct != null)
		{
			_bCanDownload = acct.Security.ViewLog;
			_bCanClear = acct.Security.ClearLog;
		}

		_btnSave = new DownloadButton();
		_btnSave.ToolTip = Resource.GetString("DownloadLogTitle");
		_btnSave.Visible = _bCanDownload;
		_btnCancel = new ClearButton();
		_btnCancel.ToolTip = Resource.GetString("ClearLogTitle");
		_btnCancel.Visible = _bCanClear;
	}

	public override bool Visible
	{
		get { return _bCanClear || _bCanDownload; }
	}
}

/// <summary>
/// Always enabled without any permission check, so the login button appears before anyone is signed
/// in.
/// </summary>
public class LoginBar : SaveBar
{
	public LoginBar()
	{
		_bCanModify = true;
		_btnSave = new LoginButton();
		_btnSave.ToolTip = Resource.GetString("LoginTitle");
	}
}

public class SavePreviewBar : SaveBar
{
	private readonly RollOverButton _btnPreview;

	public SavePreviewBar()
	{
		_btnPreview = new RollOverButton();
		_btnPreview.ImageUrl = Image.PreviewIcon;
		_btnPreview.Text = Resource.GetString("ContentLblSaveAndPreview");
	}

	public RollOverButton SaveAndPreviewButton
	{
		get { return _btnPreview; }
	}

	/// <summary>
	/// The three buttons are added only if Visible is true on first access; otherwise the
	/// collection stays empty for the life of the control.
	/// </summary>
	protected override ControlCollection Buttons
	{
		get
		{
			if (_oButtons == null)
			{
				_oButtons = new ControlCollection(this);
				if (Visible)
				{
					_oButtons.Add(_btnSave);
					_oButtons.Add(_btnPreview);
					_oButtons.Add(_btnCancel);
				}
			}
			return _oButtons;
		}
	}
}

public class CreateBar : SaveBar
{
	/// <summary>
	/// Enabled when any account on the current server may create mailings, not just the current
	/// one; if none can, the base check on the current account's ModifyMailings still applies.
	/// </summary>
	public override void DataBind()
	{
		foreach (Account account in Common.GetCurrentServer().Accounts.Values)
		{
			if (account.Security.CreateMailings)
			{
				_bCanModify = true;
				break;
			}
		}
		base.DataBind();
	}
}
