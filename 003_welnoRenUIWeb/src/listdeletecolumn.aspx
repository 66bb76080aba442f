<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.listdeletecolumn" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:HiddenField ID="hfField" runat="server" />
<p>Remove this column from the list's table:</p>
<asp:Repeater ID="_rptFields" runat="server" DataSource='<%# List.Fields %>'>
<HeaderTemplate><table class="rpt"></HeaderTemplate>
<ItemTemplate><tr><td><%# GetRadio(Container) %></td><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td></tr></ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
