<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.header" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>From</td><td><welnoRen:EmailTextBox ID="_txtFrom" runat="server" Text='<%# CurrentHeader.From %>' /></td></tr>
<tr><td>Reply to</td><td><welnoRen:EmailTextBox ID="_txtReplyTo" runat="server" Text='<%# CurrentHeader.ReplyTo %>' /></td></tr>
<tr><td>Organization</td><td><welnoRen:TextBox ID="_txtOrganization" runat="server" Text='<%# CurrentHeader.Organization %>' /></td></tr>
<tr><td>Subject</td><td><welnoRen:TextBox ID="_txtSubject" runat="server" Text='<%# CurrentHeader.Subject %>' /></td></tr>
<tr><td>Priority</td><td><asp:DropDownList ID="_ddlPriority" runat="server" DataSource='<%# Priorities %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# CurrentPriority %>' /></td></tr>
<tr><td>Envelope sender</td><td><welnoRen:EmailTextBox ID="_txtSmtpServer" runat="server" Text='<%# CurrentHeader.SmtpSender %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
