<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.lists" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:HiddenField ID="hfRules" runat="server" />
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# CurrentMailingLists %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Name</th><th>Source</th><th>Enabled</th><th></th><th></th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _cssClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Eval("Name") %>' SelectAllCheckBox='<%# _chkAll %>' /></td>
<td><asp:HyperLink runat="server" NavigateUrl='<%# GetListUrl(Container) %>' Text='<%# HttpUtility.HtmlEncode((string)Eval("Name")) %>' /></td>
<td><%# HttpUtility.HtmlEncode(GetListSource(Container)) %></td>
<td><%# welnoRen.Resources.Resource.GetString((bool)Eval("Enabled") ? "Yes" : "No") %></td>
<td><welnoRen:MoveTable ID="_mt" runat="server" ItemIndex='<%# Container.ItemIndex %>' Count='<%# CurrentMailingLists.Count %>' /></td>
<td><asp:HyperLink runat="server" NavigateUrl='<%# GetEditUrl(Container) %>' ImageUrl='<%# GetEditIcon(Container.DataItem) %>' ToolTip="Properties" /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpLists" runat="server" Name="Lists" Items='<%# ListsPartItems %>' OnClick="_wpLists_Click" />
</asp:Content>
