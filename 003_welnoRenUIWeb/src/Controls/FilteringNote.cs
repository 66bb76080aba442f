/*
 * A Note that renders nothing at all when its Text is null or empty.
 */
using System;
using System.Web.UI;

namespace welnoRen.UI.Web.Controls
{
	public class FilteringNote : Note
	{
		protected override void Render(HtmlTextWriter writer)
		{
			if (String.IsNullOrEmpty(Text))
				return;

			base.Render(writer);
		}
	}
}
