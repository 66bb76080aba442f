<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.project" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>Description</td><td><welnoRen:MemoTextBox ID="_txtDescription" runat="server" Text='<%# Mailing.Project.Description %>' /></td></tr>
<tr><td>Character set</td><td><welnoRen:CharsetDropDown ID="_ddlCharset" runat="server" SelectedValue='<%# Mailing.Render.CodePage.ToString() %>' /></td></tr>
<tr><td>Language</td><td><welnoRen:LanguageDropDown ID="_ddlLanguage" runat="server" SelectedValue='<%# LanguageID %>' /></td></tr>
<tr><td>Message date</td><td><welnoRen:MailerRenderDropDown ID="_ddlMailDate" runat="server" SelectedValue='<%# (Mailing.Header.MessageDating == welnoRen.Model.MessageDateSet.SendingTime ? welnoRen.Model.MessageDateSet.SendingTime : welnoRen.Model.MessageDateSet.RenderTime).ToString() %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkRenderOne" runat="server" Text="Render one message per receiver" Checked='<%# Mailing.Render.SplitReceivers %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkNoRenderDuplicates" runat="server" Text="Do not render duplicate receivers" Checked='<%# !Mailing.Render.RenderDuplicates %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkNoRenderExisting" runat="server" Text="Do not render messages already sent" Checked='<%# Mailing.Render.NoExisting %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkRenderNoExistingExcude" runat="server" Text="Only those sent in the last" Checked='<%# Mailing.Render.NoExistingMaxAge > 0 %>' />
<welnoRen:TextBox ID="_txtRenderNoExistinMaxAge" runat="server" Columns="4" Text='<%# RenderNoExistingMaxDays.ToString() %>' />
<welnoRen:HtmlEncoder ID="_lblMaxAgeDays" runat="server" Text="days" /></td></tr>
<tr><td>Maximum error ratio</td><td><welnoRen:TextBox ID="_txtMaxErrorRatio" runat="server" Columns="4" Text='<%# Mailing.Render.MaxErrorRatio.ToString() %>' />
<welnoRen:HtmlEncoder ID="HtmlEncoder2" runat="server" Text="%" /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
