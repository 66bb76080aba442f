<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.trackingdata" %>
<%@ Register TagPrefix="uc" TagName="filter" Src="~/_statisticsFilter.ascx" %>
<%@ Register TagPrefix="uc" TagName="data" Src="~/_statisticsDataDeliveries.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<uc:filter ID="trkFilter" runat="server" FilterType="DeliveriesData" />
<uc:data runat="server" />
<welnoRen:TrackingWebPart ID="TrackingWebPart1" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:TrackingWebPart ID="TrackingWebPart" runat="server" />
</asp:Content>
