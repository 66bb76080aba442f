<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.folder" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:UpdatePanel ID="MessagesPanel" runat="server" UpdateMode="Conditional"><ContentTemplate>
<div class="pager"><welnoRen:WelnorenPager ID="_pager" runat="server" RecordCount='<%# Folder.MessageCount %>' /> <%# HttpUtility.HtmlEncode(GetPagerCaption()) %></div>
<asp:Repeater ID="_rptMessages" runat="server" DataSource='<%# Messages.Values %>' OnItemDataBound="rptMessages_ItemDataBound">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th>
<th><welnoRen:FolderSortLink runat="server" Column="Status" /></th>
<th><welnoRen:FolderSortLink runat="server" Column="Receiver" /></th>
<th><welnoRen:FolderSortLink runat="server" Column="From" /></th>
<th><welnoRen:FolderSortLink runat="server" Column="Subject" /></th>
<th><welnoRen:FolderSortLink runat="server" Column="Date" /></th>
<th><welnoRen:FolderSortLink runat="server" Column="Size" /></th>
<th></th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Eval("ID") %>' SelectAllCheckBox='<%# _chkAll %>' /></td>
<td><%# HttpUtility.HtmlEncode(GetStatusString(Container.DataItem)) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Receiver")) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("From")) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Subject")) %></td>
<td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString((DateTime)Eval("CreationDate")) %></td>
<td><%# Eval("Size") %></td>
<td><a href="<%# HttpUtility.HtmlAttributeEncode(GetMimeUrl(Container.DataItem)) %>">Source</a>
<a href="<%# HttpUtility.HtmlAttributeEncode(GetMessageUrl(Container.DataItem)) %>">Open</a></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpFolders" runat="server" Name="Folder" Items='<%# FoldersPartItems %>' OnClick="_wpFolders_Click" />
<welnoRen:WebPart ID="_wpMessages" runat="server" Name="Messages" Items='<%# MessagesPartItems %>' OnClick="_wpMessages_Click" />
<welnoRen:RenderMailerPanel ID="RenderMailerPanel" runat="server" />
</asp:Content>
