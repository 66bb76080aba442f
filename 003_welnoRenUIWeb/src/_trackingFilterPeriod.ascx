<%@ Control Language="C#" Inherits="welnoRen.UI.Web._trackingFilterPeriod" %>
<asp:Image ID="watermark1" runat="server" ImageUrl='<%# welnoRen.UI.Web.Constants.Image.CalendarIcon %>' AlternateText="Periods" ToolTip="Periods" />
<asp:Panel ID="panel1" runat="server" CssClass="contextMenu">
<asp:LinkButton ID="lnkPeriod" runat="server" Text="Whole period" OnClick="lnkPeriod_Click" /><br />
<asp:LinkButton ID="lnkCurrentWeek" runat="server" Text="This week" OnClick="lnkWeek_Click" /><br />
<asp:LinkButton ID="lnkLastWeek" runat="server" Text="Last week" OnClick="lnkLastWeek_Click" /><br />
<asp:LinkButton ID="lnkThisMonth" runat="server" Text="This month" OnClick="lnkMonth_Click" /><br />
<asp:LinkButton ID="lnkLastMonth" runat="server" Text="Last month" OnClick="lnkLastMonth_Click" />
</asp:Panel>
<ap:ContextMenuExtender ID="ContextMenuExtender1" runat="server" TargetControlID="watermark1" PopupControlID="panel1" />
