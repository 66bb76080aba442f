<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web.login" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="User name" /></td>
<td><welnoRen:TextBox ID="txtLogin" runat="server" /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder2" runat="server" Text="Password" /></td>
<td><welnoRen:TextBox ID="txtPassword" runat="server" TextMode="Password" /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# !HideDomain %>'>
<tr><td>Domain</td><td><welnoRen:TextBox ID="txtDomain" runat="server" Text='<%# Domain %>' /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder runat="server" Visible='<%# !HideRememberMe %>'>
<tr><td></td><td><ap:ImageCheckBox ID="chkRemember" runat="server" Text="Remember me" /></td></tr>
</asp:PlaceHolder>
</table>
<welnoRen:LoginBar ID="sb" runat="server" />
</asp:Content>
