<%@ Control Language="C#" Inherits="welnoRen.UI.Web._trackingReportOpens" %>
<%@ Import Namespace="welnoRen.UI.Web.Controls" %>
<welnoRen:Header ID="Header1" runat="server" Text="Opens" />
<welnoRen:FilteringNote runat="server" Text='<%# ShowFilteringNote && !Filter.IsEmpty ? "Only the messages of the filter are counted." : null %>' />
<welnoRen:Container ID="Container1" runat="server" EnableContent='<%# Opens.TotalMessages > 0 %>'>
<table class="stats">
<tr><td>Messages</td><td><%# TrackingBase.IntString(Opens.TotalMessages) %></td><td></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Opens.Recurrence.Unique.Text) %></td><td><%# TrackingBase.IntString(Opens.Recurrence.Unique.Value) %></td><td><%# TrackingBase.RateString(Opens.Recurrence.Unique.Rate) %></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Opens.Recurrence.Global.Text) %></td><td><%# TrackingBase.IntString(Opens.Recurrence.Global.Value) %></td><td></td></tr>
<tr><td>Opens per opened message</td><td><%# Opens.Recurrence.Unique.Value == 0 ? "-" : TrackingBase.FloatString(Opens.Recurrence.Ratio.Value) %></td><td></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Opens.Closed.Text) %></td><td><%# TrackingBase.IntString(Opens.Closed.Value) %></td><td><%# TrackingBase.RateString(Opens.Closed.Rate) %></td></tr>
</table>
</welnoRen:Container>
<welnoRen:Container ID="Container3" runat="server" EnableContent='<%# Opens.Recurrence.Unique.Value > 0 %>'>
<table class="stats">
<tr><td><%# HttpUtility.HtmlEncode(Opens.OpensAndClicks.Text) %></td><td><%# TrackingBase.IntString(Opens.OpensAndClicks.Value) %></td><td><%# TrackingBase.RateString(Opens.OpensAndClicks.Rate) %></td></tr>
<tr><td><%# HttpUtility.HtmlEncode(Opens.OpensOnly.Text) %></td><td><%# TrackingBase.IntString(Opens.OpensOnly.Value) %></td><td><%# TrackingBase.RateString(Opens.OpensOnly.Rate) %></td></tr>
</table>
<welnoRen:TrackingPie ID="TrackingPie1" runat="server" DataSource='<%# OpensAndClicksStatistics %>' NumberIsRate="true" Width="320" Height="260" />
</welnoRen:Container>
<welnoRen:Container ID="Container2" runat="server" EnableContent='<%# Opens.TotalMessages == 0 || Opens.Recurrence.Unique.Value == 0 %>'>
<welnoRen:Note ID="Note1" runat="server" Text="No message has been opened yet. Opens are counted when the receiver's mail reader shows the message's images." />
</welnoRen:Container>
