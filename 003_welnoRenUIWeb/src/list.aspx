<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.list" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:WelnorenPager ID="_pager" runat="server" PageSize="40" RecordCount='<%# List.Count %>' />
<p><%# GetPagerCaption() %></p>
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# Rows %>' OnItemCreated="_rpt_ItemCreated" OnItemDataBound="_rptRows_ItemDataBound">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th>
<asp:Repeater runat="server" DataSource='<%# List.Fields %>'><ItemTemplate><th><welnoRen:ListSortLink runat="server" Column='<%# Eval("Name") %>' List='<%# ProjectList.MailingList %>' /></th></ItemTemplate></asp:Repeater>
<th></th><th></th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _cssClass %>">
<td><welnoRen:SelectCheckBox runat="server" Value='<%# RecordPosition(Container.ItemIndex) %>' SelectAllCheckBox='<%# _chkAll %>' /></td>
<asp:Repeater runat="server" DataSource='<%# List.Fields %>'><ItemTemplate><td><welnoRen:DataControl runat="server" ReadOnly="true" MailingList='<%# ProjectList.MailingList %>' DataSource='<%# Container.DataItem %>' DataSourceValue='<%# ((System.Data.DataRow)((RepeaterItem)Container.NamingContainer.NamingContainer).DataItem)[Container.ItemIndex] %>' /></td></ItemTemplate></asp:Repeater>
<td><welnoRen:EditHyperLink runat="server" NavigateUrl='<%# ProjectList.BuildUrl("record.aspx", "mode", "edit", "record", RecordPosition(Container.ItemIndex).ToString(), "p", _pager.CurrentPage.ToString()) %>' /></td>
<td><welnoRen:PreviewHyperLink runat="server" NavigateUrl='<%# GetProjectPreviewUrl(Container.ItemIndex) %>' Visible='<%# ProjectList.MailingList is welnoRen.Model.ReceiversList %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpRecords" runat="server" Name="Records" Items='<%# RecordsPartItems %>' OnClick="_wpRecords_Click" />
<welnoRen:WebPart ID="_wpTools" runat="server" Name="Tools" Items='<%# ToolsPartItems %>' OnClick="_wpTools_Click" />
</asp:Content>
