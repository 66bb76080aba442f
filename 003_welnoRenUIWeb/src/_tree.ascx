<%@ Control Language="C#" Inherits="welnoRen.UI.Web.ProjectTree" %>
<div class="tree">
<asp:Repeater ID="_rptTree" runat="server" DataSource='<%# Nodes %>'>
<ItemTemplate><div class="treeitem"><%# Eval("HTML") %></div></ItemTemplate>
</asp:Repeater>
</div>
