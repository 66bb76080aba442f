using System.Web.UI;
using System.Web.UI.WebControls;
using ActivePlus.Web.Controls;
using welnoRen.Resources;

namespace welnoRen.UI.Web.Controls
{
	/// <summary>
	/// Container where no item html appears
	/// </summary>
	public class NoItemContainer: Container
	{
		/// <summary>
		/// Zero or less leaves the cell without a column span.
		/// </summary>
		protected int _iColSpan;

		#region Constructors
		public NoItemContainer()
		{
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Specify span value for the cell holding the message
		/// NOTE : when equal 0, span is not added
		/// </summary>
		public int ColSpan
		{
			get
			{
				return _iColSpan;
			}
			set
			{
				_iColSpan = value;
			}
		}
		#endregion

		#region Methods Override
		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			// The row is added only when the container has content enabled, so an empty list gets
			// a single centred message row.
			if(EnableContent)
			{
				TableRow oRow = new TableRow();
				oRow.CssClass = "rptitem";
				this.Controls.Add(oRow);
				TableCell oCell = new TableCell();
				if(_iColSpan > 0)
				{
					oCell.ColumnSpan = _iColSpan;
				}
				oCell.Style.Add("text-align","center");
				oRow.Cells.Add(oCell);
				HtmlEncoder oEncoder = new HtmlEncoder("MsgNoItemInView");
				oCell.Controls.Add(oEncoder);
			}
		}
		#endregion
	}
}
