<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.queues" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:UpdatePanel ID="FoldersPanel" runat="server" UpdateMode="Conditional"><ContentTemplate>
<asp:Repeater ID="rpt" runat="server" DataSource='<%# welnoRen.UI.Web.MailingFolder.GetFolderList() %>' OnItemCreated="rpt_ItemCreated">
<HeaderTemplate>
<table class="rpt">
<tr class="rpthdr"><th>Folder</th><th>Messages</th><th>Size</th></tr>
</HeaderTemplate>
<ItemTemplate>
<tr id="trFolder" runat="server">
<td><%# Eval("HTML") %></td>
<td><%# Eval("MessageCount") %></td>
<td><%# Eval("Size") %></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
</ContentTemplate></asp:UpdatePanel>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:RenderMailerPanel ID="RenderMailerPanel" runat="server" OnStateChanged="RenderMailerPanel_StateChanged" />
</asp:Content>
