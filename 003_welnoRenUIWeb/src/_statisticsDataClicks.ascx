<%@ Control Language="C#" Inherits="welnoRen.UI.Web._statisticsDataClicks" %>
<%@ Import Namespace="welnoRen.Model.Tracking" %>
<welnoRen:WelnorenPager ID="_pager" runat="server" RecordCount='<%# ClicksCount %>' PageSize="40" />
<%# HttpUtility.HtmlEncode(GetPagerCaption()) %>
<table class="rpt">
<asp:Repeater ID="_rpt" runat="server" DataSource='<%# Clicks %>' OnItemDataBound="_rpt_ItemDataBound">
<HeaderTemplate><tr class="rpthdr"><th>Receiver</th><th>Sent</th><th>Opened</th><th>Links followed</th></tr></HeaderTemplate>
<ItemTemplate><tr class="<%# ItemClass %>"><td><%# HttpUtility.HtmlEncode(((ClickAction) Container.DataItem).Email) %></td><td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString(((ClickAction) Container.DataItem).Sent) %></td><td><%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString(((ClickAction) Container.DataItem).Opened) %></td>
<td><asp:Repeater runat="server" DataSource='<%# ((ClickAction) Container.DataItem).Clicks %>'><ItemTemplate><a href="<%# HttpUtility.HtmlAttributeEncode(((Click) Container.DataItem).Url) %>"><%# HttpUtility.HtmlEncode(GetLinkName(Container.DataItem)) %></a> <%# welnoRen.UI.Web.Controls.DateTimeLabel.GetString(((Click) Container.DataItem).Clicked) %></ItemTemplate><SeparatorTemplate><br /></SeparatorTemplate></asp:Repeater></td></tr></ItemTemplate>
</asp:Repeater>
<welnoRen:NoItemContainer runat="server" ColSpan="4" EnableContent='<%# ClicksCount == 0 %>' />
</table>
