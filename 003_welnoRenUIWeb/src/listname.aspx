<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listname" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Name of the list</td><td><asp:TextBox ID="_txtName" runat="server" Columns="40" MaxLength="255" Text='<%# CurrentContainer.Name.Length > 0 ? CurrentContainer.Name : GetDefaultListName() %>' /></td></tr>
</table>
<div class="bb">
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
