<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.trackingreportsopens" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<%@ Register TagPrefix="uc" TagName="filter" Src="~/_statisticsFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="opens" Src="~/_trackingReportOpens.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<uc:filter ID="trkFilter" runat="server" FilterType="OpensReport" />
<uc:opens ID="trkOpens" runat="server" ShowFilteringNote="false" />
<welnoRen:Header ID="Header1" runat="server" Text="Opens over time" />
<welnoRen:NoItemContainerLabel ID="NoItemContainerLabel1" runat="server" EnableContent='<%# OpensReport.Recurrence.Unique.Value == 0 %>' />
<welnoRen:Container runat="server" EnableContent='<%# OpensReport.Recurrence.Unique.Value > 0 %>'>
<welnoRen:HtmlEncoder ID="HtmlEncoder39" runat="server" Text="Messages first opened per hour of the day" />
<welnoRen:TrackingVerticalBar runat="server" DataSource='<%# OpensPerHourStatistics %>' Width="600" Height="260" />
<welnoRen:HtmlEncoder ID="HtmlEncoder34" runat="server" Text="Messages first opened per day" />
<welnoRen:TrackingVerticalBar runat="server" DataSource='<%# OpensTimelineStatistics %>' Width="600" Height="260" />
</welnoRen:Container>
<welnoRen:Header runat="server" Text="Opens per domain" />
<table class="rpt">
<tr class="rpthdr"><th><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Domain" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder36" runat="server" Text="Unique opens" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder6" runat="server" Text="Total opens" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder8" runat="server" Text="Opened only" /></th></tr>
<asp:Repeater ID="rptDomain" runat="server" DataSource='<%# PerDomain %>' OnItemDataBound="rptDomain_ItemDataBound">
<ItemTemplate><tr id="trDomain" runat="server">
<td><%# HttpUtility.HtmlEncode(((KeyValuePair<string, DomainOpensReport>) Container.DataItem).Key) %></td>
<td><%# IntString(((KeyValuePair<string, DomainOpensReport>) Container.DataItem).Value.Recurrence.Unique.Value) %> (<%# RateString(((KeyValuePair<string, DomainOpensReport>) Container.DataItem).Value.Recurrence.Unique.Rate) %>)</td>
<td><%# IntString(((KeyValuePair<string, DomainOpensReport>) Container.DataItem).Value.Recurrence.Global.Value) %></td>
<td><%# IntString(((KeyValuePair<string, DomainOpensReport>) Container.DataItem).Value.OpensOnly.Value) %></td>
</tr></ItemTemplate>
</asp:Repeater>
<welnoRen:NoItemContainer runat="server" ColSpan="4" EnableContent='<%# PerDomain.Count == 0 %>' />
</table>
<welnoRen:TrackingWebPart ID="TrackingWebPart1" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:TrackingWebPart ID="TrackingWebPart" runat="server" />
</asp:Content>
