<%@ Control Language="C#" Inherits="welnoRen.UI.Web._channels" %>
<asp:Repeater ID="_rptChannels" runat="server" OnItemCreated="_rptChannels_ItemCreated" OnItemDataBound="_rptChannels_ItemDataBound">
<HeaderTemplate><table class="rpt"></HeaderTemplate>
<ItemTemplate>
<tr class="<%# _cssClass %>">
<td><asp:CheckBox ID="_chk" runat="server" name='<%# Eval("Type") %>' Checked='<%# Eval("Selected") %>' Text='<%# Eval("Caption") %>' /></td>
<td><asp:PlaceHolder ID="_plhChannelLabel" runat="server" /></td>
<td><welnoRen:MoveTable ID="_mt" runat="server" /></td>
</tr>
</ItemTemplate>
<FooterTemplate></table></FooterTemplate>
</asp:Repeater>
