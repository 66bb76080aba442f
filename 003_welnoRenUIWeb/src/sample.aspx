<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web.sample" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Container runat="server" EnableContent='<%# accounts.Count > 1 %>'>
<p>Account <asp:DropDownList ID="_ddlAccount" runat="server" DataSource='<%# accounts.Values %>' DataTextField="Name" DataValueField="Name" /></p>
</welnoRen:Container>
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# _oSamples %>' OnItemCreated="_rpt_ItemCreated">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:SelectAllCheckBox ID="_chkAll" runat="server" /></th><th>Sample</th><th>Description</th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr class="<%# _sItemClass %>">
<td><welnoRen:SelectCheckBox ID="_chk" runat="server" Value='<%# Container.ItemIndex %>' /></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Name")) %></td>
<td><%# HttpUtility.HtmlEncode((string)Eval("Description")) %></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:OpenBar ID="_sb" runat="server" />
</asp:Content>
