<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.dialingtransformation" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header ID="Header1" runat="server" Text="Dialing rule" Icon='<%# HeaderIcon %>' />
<table class="form">
<tr><td>Number</td><td><welnoRen:TextBox ID="_txtSource" runat="server" Text='<%# Source %>' /></td></tr>
<tr><td>Becomes</td><td><welnoRen:TextBox ID="_txtResult" runat="server" Text='<%# Result %>' /></td></tr>
</table>
<p># a digit carried over, ? a digit dropped, * the remaining digits.</p>
<welnoRen:OkBar ID="_sb" runat="server" />
</asp:Content>
