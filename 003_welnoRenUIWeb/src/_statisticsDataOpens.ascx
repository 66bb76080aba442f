<%@ Control Language="C#" Inherits="welnoRen.UI.Web._statisticsDataOpens" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<welnoRen:WelnorenPager ID="_pager" runat="server" RecordCount='<%# OpensCount %>' PageSize="40" />
<welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text='<%# GetPagerCaption() %>' />
<table class="rpt">
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# Opens %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><tr class="rpthdr"><th>Receiver</th><th>Sent</th><th>Opened</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# ItemClass %>"><td><%# HttpUtility.HtmlEncode(((OpenAction) Container.DataItem).Email) %></td><td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString(((OpenAction) Container.DataItem).Sent) %></td><td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString(((OpenAction) Container.DataItem).Opened) %></td></tr></ItemTemplate>
</asp:Repeater>
<welnoRen:NoItemContainer runat="server" ColSpan="3" EnableContent='<%# OpensCount == 0 %>' />
</table>
