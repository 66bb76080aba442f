<%@ Page Language="C#" Inherits="welnoRen.UI.Web.trackingexportedpage" %>
<%@ Register TagPrefix="uc" TagName="deliveries" Src="~/_trackingReportDeliveries.ascx" %>
<%@ Register TagPrefix="uc" TagName="opens" Src="~/_trackingReportOpens.ascx" %>
<%@ Register TagPrefix="uc" TagName="clicks" Src="~/_trackingReportClicks.ascx" %>
<%@ Register TagPrefix="uc" TagName="deliveriesData" Src="~/_statisticsDataDeliveries.ascx" %>
<%@ Register TagPrefix="uc" TagName="opensData" Src="~/_statisticsDataOpens.ascx" %>
<%@ Register TagPrefix="uc" TagName="clicksData" Src="~/_statisticsDataClicks.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Tracking report</title></head>
<body>
<form id="form1" runat="server">
<h1><%# HttpUtility.HtmlEncode(Mailing.Name) %></h1>
<uc:deliveries ID="trkReportDeliveries" runat="server" Visible='<%# Configuration.DeliveriesReport %>' />
<uc:opens ID="trkReportOpens" runat="server" Visible='<%# Configuration.OpensReport %>' />
<uc:clicks ID="trkReportClicks" runat="server" Visible='<%# Configuration.ClicksReport %>' />
<uc:deliveriesData runat="server" Visible='<%# Configuration.DeliveriesData %>' />
<uc:opensData runat="server" Visible='<%# Configuration.OpensData %>' />
<uc:clicksData runat="server" Visible='<%# Configuration.ClicksData %>' />
<asp:PlaceHolder runat="server" Visible='<%# !HasReports %>'><p>No report was chosen.</p></asp:PlaceHolder>
</form>
</body>
</html>
