<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.performance" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><th colspan="2">Rendering</th></tr>
<tr><td>Rendered</td><td><%# FormatMessageString(CurrentStats.RenderedMessages) %>, <%# ActivePlus.Text.ByteUnit.ToString(CurrentStats.RenderedBytes) %></td></tr>
<tr><td>Rendering time</td><td><%# GetTimeSpanAsTime(CurrentStats.RenderingTime) %></td></tr>
<tr><td>Rate</td><td><%# FormatMessagePerSecondString(CurrentStats.RenderedMessagesPerSecond) %>, <%# ActivePlus.Text.ByteUnit.ToString(CurrentStats.RenderedBytesPerSecond) %>/s</td></tr>
<tr><td>Time per message</td><td><%# GetTimeSpanDuration(CurrentStats.RenderedTimePerMessage) %></td></tr>
<tr><th colspan="2">Sending</th></tr>
<tr><td>Sent</td><td><%# FormatMessageString(CurrentStats.SentMessages) %>, <%# ActivePlus.Text.ByteUnit.ToString(CurrentStats.SentBytes) %></td></tr>
<tr><td>Aborted</td><td><%# FormatMessageString(CurrentStats.AbortedMessages) %></td></tr>
<tr><td>Sending time</td><td><%# GetTimeSpanAsTime(CurrentStats.SendingTime) %></td></tr>
<tr><td>Rate</td><td><%# ActivePlus.Text.ByteUnit.ToString(CurrentStats.SentBytesPerSecond) %>/s</td></tr>
<tr><td>Time per message</td><td><%# GetTimeSpanDuration(CurrentStats.SentTimePerMessage) %></td></tr>
<tr><td>MX lookup time</td><td><%# GetTimeSpanAsTime(CurrentStats.MXLookupTime) %></td></tr>
<tr><th colspan="2">Receiving</th></tr>
<tr><td>Received</td><td><%# FormatMessageString(CurrentStats.ReceivedMessages) %>, <%# ActivePlus.Text.ByteUnit.ToString(CurrentStats.ReceivedBytes) %></td></tr>
<tr><td>Rate</td><td><%# ActivePlus.Text.ByteUnit.ToString(CurrentStats.ReceivedBytesPerSecond) %>/s</td></tr>
</table>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpStats" runat="server" Name="Performance" Items='<%# StatsItems %>' OnClick="_wpStats_Click" />
</asp:Content>
