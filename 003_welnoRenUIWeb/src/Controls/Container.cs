/*
 * Plain control container whose children are discarded at data-binding time when EnableContent is
 * false, letting markup switch its content off; it defaults to true.
 */
using System;
using System.Web.UI;

namespace welnoRen.UI.Web.Controls
{
	public class Container
		: Control
	{
		#region Members

		protected bool _bEnableContent;

		#endregion

		#region Constructors

		public Container()
		{
			EnableContent = true;
		}

		#endregion

		#region Properties

		public bool EnableContent
		{
			get { return _bEnableContent; }
			set { _bEnableContent = value; }
		}

		#endregion

		#region Overriden methods

		protected override void OnDataBinding(EventArgs e)
		{
			base.OnDataBinding(e);

			if (!EnableContent)
				this.Controls.Clear();
		}

		#endregion
	}
}
