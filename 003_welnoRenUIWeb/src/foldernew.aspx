<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.foldernew" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Folder name</td><td><welnoRen:TextBox ID="_txtFolder" runat="server" Text='<%# GetDefaultFolderName() %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
