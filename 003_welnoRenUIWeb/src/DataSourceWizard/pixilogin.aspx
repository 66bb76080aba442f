<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.pixilogin" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Sign in to the shop's SOAP service</p>
<table class="form">
<tr><td>Address of the shop</td><td><welnoRen:UriTextBox ID="_txtUrl" runat="server" Columns="60" Text='<%# DataSource.Url == null ? "" : DataSource.Url.ToString() %>' /></td></tr>
<tr><td>Namespace</td><td><asp:TextBox ID="_txtNamespace" runat="server" Columns="60" Text='<%# DataSource.Namespace %>' /></td></tr>
<tr><td>User name</td><td><asp:TextBox ID="_txtUserName" runat="server" Text='<%# DataSource.Login %>' /></td></tr>
<tr><td>Password</td><td><asp:TextBox ID="_txtPassword" runat="server" TextMode="Password" /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" /><ap:HtmlWhitespace ID="HtmlWhiteSpace2" runat="server" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
