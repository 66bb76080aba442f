<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web.createmailing" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<welnoRen:Container runat="server" EnableContent='<%# accounts.Count > 1 %>'>
<tr><td>Account</td><td><asp:DropDownList ID="_ddlAccount" runat="server" DataSource='<%# accounts.Values %>' DataTextField="Name" DataValueField="Name" /></td></tr>
</welnoRen:Container>
<tr><td>Name</td><td><asp:TextBox ID="_txtName" runat="server" /></td></tr>
<tr><td>Description</td><td><welnoRen:MemoTextBox ID="_txtDescription" runat="server" /></td></tr>
<tr><td>Sender</td><td><welnoRen:EmailTextBox ID="_txtFrom" runat="server" /> <asp:Label ID="_lblFromError" runat="server" CssClass="error" /></td></tr>
<tr><td>Subject</td><td><asp:TextBox ID="_txtSubject" runat="server" /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkHtml" runat="server" Text="HTML body" Checked="true" /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkText" runat="server" Text="Text body" /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkList" runat="server" Text="Receivers list" /></td></tr>
</table>
<welnoRen:CreateBar ID="_sb" runat="server" />
</asp:Content>
