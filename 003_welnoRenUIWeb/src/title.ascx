<%@ Control Language="C#" Inherits="welnoRen.UI.Web.title" %>
<div class="title">
<asp:HyperLink ID="hplHome" runat="server" NavigateUrl="~/default.aspx"><img src="<%# LogoUrl %>" alt="Home" /></asp:HyperLink>
<img src="<%# Icon %>" alt="" /> <span class="titleName"><%# HttpUtility.HtmlEncode(Name) %></span>
<asp:PlaceHolder runat="server" Visible='<%# TopMenuVisible %>'><welnoRen:LoginStatus ID="login" runat="server" /></asp:PlaceHolder>
</div>
