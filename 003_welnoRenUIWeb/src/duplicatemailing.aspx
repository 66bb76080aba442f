<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web.duplicatemailing" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Mailing</td><td><%# HttpUtility.HtmlEncode(Mailing.Name) %></td></tr>
<tr><td>New name</td><td><asp:TextBox ID="_txtMailing" runat="server" /></td></tr>
<welnoRen:Container ID="Container1" runat="server" EnableContent='<%# accounts.Count > 1 %>'>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Account" /></td>
<td><asp:DropDownList ID="_ddlAccount" runat="server" DataSource='<%# accounts.Values %>' DataTextField="Name" DataValueField="Name" /></td></tr>
</welnoRen:Container>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
