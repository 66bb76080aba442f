/*
 * Builds the one-row navigation table shown above a receiver preview. A single-record pager is
 * filled from the preview cache: its record count is the cached list size and its current page is
 * the cached position. A postback drop-down lists the current mailing's receiver lists. Choosing a
 * list redirects to the same page for that list at record 1. The row also holds a count label, a
 * warning when the selected list is disabled, and optional help.
 */
namespace welnoRen.UI.Web.Controls;

using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using welnoRen.Model;
using welnoRen.Resources;

public class PreviewNavBar : CompositeControl
{
	/// <summary>
	/// Each record is one page (PageSize 1), so the page number is the position of the previewed
	/// receiver.
	/// </summary>
	protected WelnorenPager _oPager;
	protected DropDownList _ddlLists;
	protected Label _lblCount;
	protected string _sHelpID;

	public string HelpID
	{
		get { return _sHelpID; }
		set { _sHelpID = value; }
	}

	public WelnorenPager Pager
	{
		get { return _oPager; }
	}

	protected override void CreateChildControls()
	{
		base.CreateChildControls();

		var table = new Table();
		table.CssClass = "pager";
		table.Attributes.Add("cellspacing", "0");
		var row = new TableRow();
		table.Rows.Add(row);
		Controls.Add(table);
		_oPager = new WelnorenPager();
		// Null when nothing is cached; then the count is 0 and no list is preselected.
		ProjectPreview.PreviewCacheItem pci = ProjectPreview.GetCache(false);
		_oPager.RecordCount = pci == null ? 0 : pci.ListCount;
		// Position 0 leaves the pager at its default page rather than setting page 0.
		if (pci != null && pci.Position != 0)
		{
			_oPager.CurrentPage = pci.Position;
		}
		_oPager.PageSize = 1;
		AddSingleCellCtrl(row, _oPager);

		// Its resource is assigned further down, once the list loop is reached; it labels the
		// drop-down.
		var hencoder = new HtmlEncoder();
		AddSingleCellCtrl(row, hencoder);
		_ddlLists = new DropDownList();
		_ddlLists.AutoPostBack = true;
		_ddlLists.ID = "_ddlLists";
		AddSingleCellCtrl(row, _ddlLists);

		string sListName = null;
		if (pci != null)
		{
			sListName = pci.List;
		}
		Mailing currentMailing = welnoRen.UI.Web.Common.GetCurrentMailing();
		ReceiversListCollection listCollection = currentMailing.Receivers;
		List listOrNull = listCollection[sListName];
		// Only a list that exists and is turned off gets the warning cell; an unknown or null name
		// adds nothing.
		if (listOrNull != null && !listOrNull.Enabled)
		{
			var encDisabled = new HtmlEncoder("PreviewSelectedListDisabled");
			encDisabled.Wrap = false;
			AddSingleCellCtrl(row, encDisabled);
		}

		_lblCount = new Label();
		_lblCount.ID = "_lblCount";
		TableCell tdCount = AddSingleCellCtrl(row, _lblCount);
		tdCount.CssClass = "pagermessage";
		tdCount.EnableViewState = false;

		// A space cell is added first so the help control does not sit directly against the count.
		if (HelpID != null)
		{
			AddSpaceCell(row, 1);
			AddSingleCellCtrl(row, new Help(HelpID));
		}

		// Attached after the items are built but within CreateChildControls, so it is in place
		// before postback events are raised.
		_ddlLists.SelectedIndexChanged += Lists_SelectedIndexChanged;

		int nRecordCount = 0;
		if (pci != null)
		{
			nRecordCount = pci.ListCount;
		}
		ProjectItem mc = ProjectItemManager.Current.Selected;

		hencoder.Wrap = false;
		hencoder.Resource = "PreviewListList";
		foreach (ReceiversList list in listCollection)
		{
			var li = new ListItem(list.Name);
			// Case-insensitive match, so "Main" in the cache selects a list named "main".
			if (string.Compare(list.Name, sListName, true) == 0)
			{
				li.Selected = true;
			}
			_ddlLists.Items.Add(li);
		}
		string sRecordCount = Resource.GetString("PreviewRecordCount");
		// N0 groups thousands in the current culture, e.g. 12345 becomes "12,345" under en-US.
		_lblCount.Text = string.Format(sRecordCount, nRecordCount.ToString("N0"));
	}

	private void Lists_SelectedIndexChanged(object sender, EventArgs e)
	{
		// "p" is reset to 1 so the new list starts at its first receiver rather than keeping the
		// old position.
		string sList = _ddlLists.SelectedValue;
		string sUrl = ProjectItemManager.Current
			.Selected.BuildUrl(".", true, "listname", sList, "p", "1");
		Context.Response.Redirect(sUrl);
	}

	/// <summary>
	/// Uses header cells (th) for every control, so the pager row's styling comes from the th rules
	/// of the "pager" class.
	/// </summary>
	private static TableCell AddSingleCellCtrl(TableRow oRow, Control oCtrl)
	{
		var td = new TableHeaderCell();
		td.Controls.Add(oCtrl);
		oRow.Cells.Add(td);
		return td;
	}

	private static TableCell AddSpaceCell(TableRow oRow, int spaces)
	{
		var oCtrl = new HtmlGenericControl();
		var sb = new System.Text.StringBuilder();
		// One &nbsp; per requested space; with 0 the cell is empty.
		for (int z = 0; z < spaces; z++)
		{
			sb.Append("&nbsp;");
		}
		oCtrl.InnerHtml = sb.ToString();
		return AddSingleCellCtrl(oRow, oCtrl);
	}
}
