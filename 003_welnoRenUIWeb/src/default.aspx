<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web._default" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="layout"><tr>
<td class="center" valign="top">
<asp:UpdatePanel ID="MailingsPanel" runat="server" UpdateMode="Conditional"><ContentTemplate>
<asp:Repeater ID="_rptMailings" runat="server" DataSource='<%# Mailings %>' OnItemCreated="_rptMailings_ItemCreated" OnItemDataBound="_rptMailings_ItemDataBound">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Mailing</th><th>Render</th><th>Mailer</th><th>Schedule</th><th>Modified</th></tr>
</HeaderTemplate>
<ItemTemplate>
<asp:PlaceHolder runat="server" Visible='<%# _bNewAccount %>'>
<tr><td colspan="6"><welnoRen:HeaderAccount runat="server" Account='<%# WelnorenServer.GetAccount((string)Eval("ID")) %>' /></td></tr>
</asp:PlaceHolder>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Eval("ID") %>' /></td>
<td><a href="<%# HttpUtility.HtmlAttributeEncode((string)Eval("Url")) %>"><%# HttpUtility.HtmlEncode((string)Eval("Name")) %></a></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Render")) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Mailer")) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Schedule")) %></td>
<td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString((DateTime)Eval("Modified")) %></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</ContentTemplate></asp:UpdatePanel>
</td>
<td class="right" valign="top">
<welnoRen:WebPart ID="_wpMailings" runat="server" Name="Mailings" Items='<%# MailingItems %>' OnClick="_wpMailings_Click" />
<welnoRen:MultiRenderMailerPanel ID="MultiRenderMailerPanel" runat="server" />
<welnoRen:WebPart ID="_wpPreferences" runat="server" Name="Preferences" Items='<%# PreferencesItems %>' OnClick="_wpPreferences_Click" />
</td>
</tr></table>
</asp:Content>
