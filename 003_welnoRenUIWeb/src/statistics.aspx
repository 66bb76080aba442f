<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.tracking" %>
<%@ Register TagPrefix="uc" TagName="info" Src="~/_trackingInformation.ascx" %>
<%@ Register TagPrefix="uc" TagName="deliveries" Src="~/_trackingReportDeliveries.ascx" %>
<%@ Register TagPrefix="uc" TagName="opens" Src="~/_trackingReportOpens.ascx" %>
<%@ Register TagPrefix="uc" TagName="clicks" Src="~/_trackingReportClicks.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<uc:info runat="server" />
<uc:deliveries ID="trkDeliveries" runat="server" />
<uc:opens ID="trkOpens" runat="server" />
<uc:clicks ID="trkClicks" runat="server" />
<welnoRen:TrackingWebPart ID="TrackingWebPartBottom" runat="server" />
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:TrackingWebPart ID="TrackingWebPart" runat="server" />
</asp:Content>
