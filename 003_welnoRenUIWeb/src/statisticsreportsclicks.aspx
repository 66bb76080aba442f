<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.trackingreportsclicks" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<%@ Register TagPrefix="uc" TagName="filter" Src="~/_statisticsFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="clicks" Src="~/_trackingReportClicks.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<uc:filter ID="trkFilter" runat="server" FilterType="ClicksReport" />
<uc:clicks ID="trkClicks" runat="server" ShowFilteringNote="false" />
<welnoRen:Header ID="Header1" runat="server" Text="Clicks over time" />
<welnoRen:NoItemContainerLabel ID="NoItemContainerLabel1" runat="server" EnableContent='<%# ClicksReport.Recurrence.Global.Value == 0 %>' />
<welnoRen:Container runat="server" EnableContent='<%# ClicksReport.Recurrence.Global.Value > 0 %>'>
Clicks per hour of the day
<welnoRen:TrackingVerticalBar runat="server" DataSource='<%# ClicksPerHourStatistics %>' Width="600" Height="260" />
Clicks per day
<welnoRen:TrackingVerticalBar runat="server" DataSource='<%# ClicksTimelineStatistics %>' Width="600" Height="260" />
</welnoRen:Container>
<welnoRen:Header runat="server" Text="Clicks per link" />
<welnoRen:NoItemContainerLabel ID="NoItemContainerLabel2" runat="server" EnableContent='<%# ClicksReport.PerLink.Count == 0 %>' />
<welnoRen:TrackingVerticalBar ID="TrackingVerticalBar1" runat="server" DataSource='<%# ClicksPerLinkStatistics %>' Width="600" Height="300" />
<table class="rpt">
<asp:Repeater ID="_rptPerLinkLegend" runat="server" DataSource='<%# ClicksPerLinkStatistics %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><tr class="rpthdr"><th>Link</th><th>Clicks</th><th>Of the clicks</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# _cssClass %>"><td><%# HttpUtility.HtmlEncode(((LinkStatistic) Container.DataItem).Text) %></td><td><%# IntString(((LinkStatistic) Container.DataItem).Value) %></td><td><%# RateString(((LinkStatistic) Container.DataItem).Rate) %></td></tr></ItemTemplate>
</asp:Repeater>
</table>
<welnoRen:Header runat="server" Text="Clicks per domain" />
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:HtmlEncoder ID="HtmlEncoder8" runat="server" Text="Domain" /></th><th>Unique clicks</th><th>Total clicks</th><th>HTML</th><th>Text</th><th>Unspecified</th></tr>
<asp:Repeater ID="rptDomain" runat="server" DataSource='<%# PerDomain %>' OnItemDataBound="rptDomain_ItemDataBound">
<ItemTemplate><tr id="trDomain" runat="server">
<td><%# HttpUtility.HtmlEncode(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Key) %></td>
<td><%# IntString(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Value.Recurrence.Unique.Value) %> (<%# RateString(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Value.Recurrence.Unique.Rate) %>)</td>
<td><%# IntString(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Value.Recurrence.Global.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Value.Format.Html.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Value.Format.Text.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainClicksReport>) Container.DataItem).Value.Format.Unspecified.Value) %></td>
</tr></ItemTemplate>
</asp:Repeater>
</table>
<welnoRen:NoItemContainerLabel ID="NoItemContainerLabel3" runat="server" EnableContent='<%# PerDomain.Count == 0 %>' />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:TrackingWebPart ID="TrackingWebPart" runat="server" />
</asp:Content>
