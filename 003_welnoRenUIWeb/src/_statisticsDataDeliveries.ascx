<%@ Control Language="C#" Inherits="welnoRen.UI.Web._statisticsDataDeliveries" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<welnoRen:WelnorenPager ID="_pager" runat="server" RecordCount='<%# DeliveriesCount %>' PageSize="40" />
<welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text='<%# GetPagerCaption() %>' />
<table class="rpt">
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# Deliveries %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><tr class="rpthdr"><th>Receiver</th><th>Sent</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# ItemClass %>"><td><%# HttpUtility.HtmlEncode(((DeliveryAction) Container.DataItem).Email) %></td><td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString(((DeliveryAction) Container.DataItem).Sent) %></td></tr></ItemTemplate>
</asp:Repeater>
<welnoRen:NoItemContainer runat="server" ColSpan="2" EnableContent='<%# DeliveriesCount == 0 %>' />
</table>
