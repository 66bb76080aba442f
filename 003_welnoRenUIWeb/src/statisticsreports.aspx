<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.trackingreports" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<%@ Register TagPrefix="uc" TagName="filter" Src="~/_statisticsFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="deliveries" Src="~/_trackingReportDeliveries.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<uc:filter ID="trkFilter" runat="server" FilterType="DeliveriesReport" />
<uc:deliveries ID="trkDeliveries" runat="server" ShowFilteringNote="false" />
<welnoRen:Header runat="server" Text="Deliveries per domain" />
<table class="rpt">
<asp:Repeater ID="rptDomain" runat="server" DataSource='<%# PerDomain %>' OnItemDataBound="rptDomain_ItemDataBound">
<HeaderTemplate><tr class="rpthdr"><th>Domain</th><th>Messages</th><th>Sent</th><th>Failed</th><th>Delivered</th><th>Soft bounces</th><th>Hard bounces</th><th>Other bounces</th></tr></HeaderTemplate>
<ItemTemplate><tr id="trDomain" runat="server">
<td><%# HttpUtility.HtmlEncode(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Key) %></td>
<td><%# IntString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.TotalMessages) %></td>
<td><%# IntString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.Sent.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.Failed.Value) %></td>
<td><%# RateString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.Delivered.Rate) %></td>
<td><%# IntString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.Bounced.Soft.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.Bounced.Hard.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainDeliveriesReport>) Container.DataItem).Value.Bounced.Unspecified.Value) %></td>
</tr></ItemTemplate>
</asp:Repeater>
<welnoRen:NoItemContainer runat="server" ColSpan="8" EnableContent='<%# PerDomain.Count == 0 %>' />
</table>
<welnoRen:TrackingWebPart ID="TrackingWebPart1" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:TrackingWebPart ID="TrackingWebPart" runat="server" />
</asp:Content>
