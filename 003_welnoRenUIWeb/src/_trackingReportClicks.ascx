<%@ Control Language="C#" Inherits="welnoRen.UI.Web._trackingReportClicks" %>
<%@ Import Namespace="welnoRen.UI.Web.Controls" %>
<welnoRen:Header ID="Header1" runat="server" Text="Clicks" />
<welnoRen:FilteringNote runat="server" Text='<%# ShowFilteringNote && !Filter.IsEmpty ? "Only the messages of the filter are counted." : null %>' />
<welnoRen:Container ID="Container1" runat="server" EnableContent='<%# Clicks.TotalMessages > 0 %>'>
<table class="stats">
<tr><th><welnoRen:HtmlEncoder ID="HtmlEncoder6" runat="server" Text="Figure" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder7" runat="server" Text="Count" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder8" runat="server" Text="Of the messages" /></th></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Messages" /></td><td><%# TrackingBase.IntString(Clicks.TotalMessages) %></td><td></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder2" runat="server" Text='<%# Clicks.Recurrence.Unique.Text %>' /></td><td><%# TrackingBase.IntString(Clicks.Recurrence.Unique.Value) %></td><td><%# TrackingBase.RateString(Clicks.Recurrence.Unique.Rate) %></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder3" runat="server" Text='<%# Clicks.Recurrence.Global.Text %>' /></td><td><%# TrackingBase.IntString(Clicks.Recurrence.Global.Value) %></td><td></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder4" runat="server" Text="Clicks per clicked message" /></td><td><%# Clicks.Recurrence.Unique.Value == 0 ? "-" : TrackingBase.FloatString(Clicks.Recurrence.Ratio.Value) %></td><td></td></tr>
</table>
</welnoRen:Container>
<welnoRen:Container ID="Container2" runat="server" EnableContent='<%# Clicks.Recurrence.Unique.Value > 0 %>'>
<table class="stats">
<tr><th><welnoRen:HtmlEncoder ID="HtmlEncoder5" runat="server" Text="Clicked in the part" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder18" runat="server" Text="Messages" /></th><th><welnoRen:HtmlEncoder ID="HtmlEncoder19" runat="server" Text="Of the messages" /></th></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder9" runat="server" Text='<%# Clicks.Format.Html.Text %>' /></td><td><welnoRen:HtmlEncoder ID="HtmlEncoder10" runat="server" Text='<%# TrackingBase.IntString(Clicks.Format.Html.Value) %>' /></td><td><welnoRen:HtmlEncoder ID="HtmlEncoder11" runat="server" Text='<%# TrackingBase.RateString(Clicks.Format.Html.Rate) %>' /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder12" runat="server" Text='<%# Clicks.Format.Text.Text %>' /></td><td><welnoRen:HtmlEncoder ID="HtmlEncoder13" runat="server" Text='<%# TrackingBase.IntString(Clicks.Format.Text.Value) %>' /></td><td><welnoRen:HtmlEncoder ID="HtmlEncoder14" runat="server" Text='<%# TrackingBase.RateString(Clicks.Format.Text.Rate) %>' /></td></tr>
<tr><td><welnoRen:HtmlEncoder ID="HtmlEncoder15" runat="server" Text='<%# Clicks.Format.Unspecified.Text %>' /></td><td><welnoRen:HtmlEncoder ID="HtmlEncoder16" runat="server" Text='<%# TrackingBase.IntString(Clicks.Format.Unspecified.Value) %>' /></td><td><welnoRen:HtmlEncoder ID="HtmlEncoder17" runat="server" Text='<%# TrackingBase.RateString(Clicks.Format.Unspecified.Rate) %>' /></td></tr>
</table>
<welnoRen:TrackingPie ID="TrackingPie2" runat="server" DataSource='<%# ClicksStatistics %>' Width="320" Height="260" />
</welnoRen:Container>
<welnoRen:Container ID="Container3" runat="server" EnableContent='<%# Clicks.Recurrence.Unique.Value == 0 %>'>
<welnoRen:Note ID="Note1" runat="server" Text="No link has been followed yet." />
</welnoRen:Container>
