<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardxml" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Address of the XML file</td><td><welnoRen:TextBox ID="_txtUrl" runat="server" Columns="60" Text='<%# GetXmlUrl() %>' /></td></tr>
<tr><td>User name</td><td><welnoRen:TextBox ID="_txtName" runat="server" Text='<%# GetUser() %>' /></td></tr>
<tr><td>Password</td><td><welnoRen:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
