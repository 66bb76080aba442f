<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.previewtest" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Outgoing queue</td><td><asp:DropDownList ID="ddlOutgoingQueue" runat="server" DataSource='<%# Queues %>' DataTextField="Name" DataValueField="Name" /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Send the test message to" /></td>
<td><welnoRen:EmailTextBox ID="_txtReceiver" runat="server" AllowEmpty="false" Text='<%# DefaultEmail %>' /></td></tr>
</table>
<welnoRen:SendBar ID="_sb" runat="server" />
</asp:Content>
