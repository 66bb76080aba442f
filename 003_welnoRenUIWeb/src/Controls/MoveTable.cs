/*
 * Renders a two-row table with move-up and move-down icon links for one item in an ordered list.
 * The links are created lazily so callers can wire them before OnInit fills the rows. OnPreRender
 * hides links based on ItemIndex, Count and the current account's ModifyMailings right.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ActivePlus.Web.Controls;
using welnoRen.Resources;
using welnoRen.UI.Web;
using welnoRen.UI.Web.Constants;

namespace welnoRen.UI.Web.Controls
{
	public class MoveTable: Table
	{
		private Link _linkUp;
		private Link _linkDown;
		private int _itemIndex;
		private int _count;

		#region Constructors
		public MoveTable()
		{
		}
		#endregion

		#region Public Properties
		public Link MoveUpLink
		{
			get
			{
				if(_linkUp == null)
				{
					_linkUp = new Link();
				}
				return _linkUp;
			}
		}
		public Link MoveDownLink
		{
			get
			{
				if(_linkDown == null)
				{
					_linkDown = new Link();
				}
				return _linkDown;
			}
		}
		public int ItemIndex
		{
			get
			{
				return _itemIndex;
			}
			set
			{
				_itemIndex = value;
			}
		}
		public int Count
		{
			get
			{
				return _count;
			}
			set
			{
				_count = value;
			}
		}
		#endregion

		#region Methods Override
		/// <summary>
		/// Rows are added before base.OnInit runs: the up link in the first row, the down link in
		/// the second.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			CellPadding = 0;
			CellSpacing = 0;
		
			HtmlImage oUpIcon = new HtmlImage();
			oUpIcon.Alt = oUpIcon.Attributes["title"] = Resource.GetString("MoveUp");
			oUpIcon.Attributes["border"] = "0";
			oUpIcon.Src = welnoRen.UI.Web.Constants.Image.MoveUpIcon;
			MoveUpLink.Controls.Add(oUpIcon);
			TableRow oRow = new TableRow();
			TableCell oCell = new TableCell();
			oCell.Controls.Add(MoveUpLink);
			oRow.Cells.Add(oCell);
			Rows.Add(oRow);

			HtmlImage oDownIcon = new HtmlImage();
			oDownIcon.Alt = oDownIcon.Attributes["title"] = Resource.GetString("MoveDown");
			oDownIcon.Attributes["border"] = "0";
			oDownIcon.Src = welnoRen.UI.Web.Constants.Image.MoveDownIcon;
			MoveDownLink.Controls.Add(oDownIcon);
			oRow = new TableRow();
			oCell = new TableCell();
			oCell.Controls.Add(MoveDownLink);
			oRow.Cells.Add(oCell);
			Rows.Add(oRow);

			base.OnInit (e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			welnoRen.Model.Account oAcct = Common.GetCurrentAccount();
			// A null account counts as allowed to modify.
			bool bCanModify = oAcct == null || oAcct.Security.ModifyMailings;
			// With Count = 3, item 0 shows only the down link, item 2 only the up link, and item 1
			// both. A single item shows neither.
			if(bCanModify == false || Count == 1 || ItemIndex == 0)
			{
				MoveUpLink.Visible = false;
			}
			if(bCanModify == false || Count == 1 || ItemIndex == Count - 1)
			{
				MoveDownLink.Visible = false;
			}
			base.OnPreRender (e);
		}
		#endregion
	}
}
