<%@ Control Language="C#" Inherits="welnoRen.UI.Web._incomingqueues" %>
<asp:Repeater ID="_rptQueues" runat="server" DataSource='<%# CurrentIncomingQueues %>'>
<HeaderTemplate><table class="rpt"><tr class="rpthdr"><th></th><th>Incoming queue</th></tr></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _cssClass %>">
<td><asp:CheckBox ID="_chk" runat="server" Checked='<%# Eval("Subscribed") %>' /></td>
<td><welnoRen:HtmlEncoder ID="_lbl" runat="server" Text='<%# Eval("Name") %>' /></td>
</tr>
</ItemTemplate>
<FooterTemplate><tr><td colspan="2"><%# CurrentIncomingQueues.Count == 0 ? "The server offers no incoming queue." : "" %></td></tr></table></FooterTemplate>
</asp:Repeater>
