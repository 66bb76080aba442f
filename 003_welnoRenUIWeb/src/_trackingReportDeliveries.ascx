<%@ Control Language="C#" Inherits="welnoRen.UI.Web._trackingReportDeliveries" %>
<%@ Import Namespace="welnoRen.UI.Web.Controls" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<welnoRen:Header runat="server" Text="Deliveries" />
<welnoRen:FilteringNote runat="server" Text='<%# ShowFilteringNote && !Filter.IsEmpty ? "Only the messages of the filter are counted." : null %>' />
<welnoRen:Container ID="Container1" runat="server" EnableContent='<%# Delivery.TotalMessages > 0 %>'>
<table class="stats">
<tr><td>Messages</td><td><%# TrackingBase.IntString(Delivery.TotalMessages) %></td><td></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Delivery.Sent.Text) %></td><td><%# TrackingBase.IntString(Delivery.Sent.Value) %></td><td><%# TrackingBase.RateString(Delivery.Sent.Rate) %></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Delivery.Failed.Text) %></td><td><%# TrackingBase.IntString(Delivery.Failed.Value) %></td><td><%# TrackingBase.RateString(Delivery.Failed.Rate) %></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Delivery.Delivered.Text) %></td><td><%# TrackingBase.IntString(Delivery.Delivered.Value) %></td><td><%# TrackingBase.RateString(Delivery.Delivered.Rate) %></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Delivery.Bounced.Text) %></td><td><%# TrackingBase.IntString(Delivery.Bounced.Value) %></td><td><%# TrackingBase.RateString(Delivery.Bounced.Rate) %></td></tr>
<asp:Repeater runat="server" DataSource='<%# new[] { Delivery.Bounced.Soft, Delivery.Bounced.Hard, Delivery.Bounced.Unspecified } %>'>
<ItemTemplate>
<tr><td>&nbsp;&nbsp;<%# HttpUtility.HtmlEncode(((StatisticBounceDictionary) Container.DataItem).Text) %></td><td><%# TrackingBase.IntString(((StatisticBounceDictionary) Container.DataItem).Value) %></td><td><%# TrackingBase.RateString(((StatisticBounceDictionary) Container.DataItem).Rate) %></td></tr>
<asp:Repeater runat="server" DataSource='<%# ((StatisticBounceDictionary) Container.DataItem).Keys %>'>
<ItemTemplate><tr><td>&nbsp;&nbsp;&nbsp;&nbsp;<%# HttpUtility.HtmlEncode(((BounceStatistic) Container.DataItem).Text) %></td><td><%# TrackingBase.IntString(((BounceStatistic) Container.DataItem).Value) %></td><td><%# TrackingBase.RateString(((BounceStatistic) Container.DataItem).Rate) %></td></tr></ItemTemplate>
</asp:Repeater>
</ItemTemplate>
</asp:Repeater>
<tr><td><%# HttpUtility.HtmlEncode(Delivery.SpamComplaints.Text) %></td><td><%# TrackingBase.IntString(Delivery.SpamComplaints.Value) %></td><td><%# TrackingBase.RateString(Delivery.SpamComplaints.Rate) %></td></tr>
</table>
<welnoRen:TrackingPie ID="TrackingPie1" runat="server" DataSource='<%# DeliveriesStatistics %>' NumberIsRate="true" Width="320" Height="280" />
</welnoRen:Container>
<welnoRen:Container ID="Container2" runat="server" EnableContent='<%# Delivery.TotalMessages == 0 %>'>
<p>No message of this mailing has been sent yet.</p>
</welnoRen:Container>
