// Stand-in for the maker's ActivePlus library (ActivePlus.Web.Controls.ContextMenuExtender): shows the control named by
// PopupControlID under the control named by TargetControlID when that is clicked, and hides it on the next click.
using System;
using System.Web.UI;

namespace ActivePlus.Web.Controls
{
    public class ContextMenuExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            Control target = NamingContainer.FindControl(TargetControlID ?? string.Empty);
            Control popup = NamingContainer.FindControl(PopupControlID ?? string.Empty);
            if (target == null || popup == null) return;
            writer.Write(Javascript.EmbedInPage(string.Format(
                "(function(){{var t=document.getElementById('{0}'),p=document.getElementById('{1}');if(!t||!p)return;" +
                "p.style.display='none';p.style.position='absolute';" +
                "document.addEventListener('click',function(e){{if(t.contains(e.target)&&p.style.display=='none'){{" +
                "p.style.left=t.offsetLeft+'px';p.style.top=(t.offsetTop+t.offsetHeight)+'px';p.style.display='block';e.preventDefault();}}" +
                "else p.style.display='none';}});}})();", target.ClientID, popup.ClientID)));
        }
    }
}
