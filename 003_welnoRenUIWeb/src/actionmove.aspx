<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actionmove" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# GetHeaderIcon() %>' Text='<%# GetHeaderText() %>' HelpID="rule.action.move" />
<table class="form">
<tr><td>Move the message to the folder</td><td><welnoRen:TextBox ID="_txtName" runat="server" Columns="40" Text='<%# Action.Folder %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
