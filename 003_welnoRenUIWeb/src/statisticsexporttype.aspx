<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.trackingexporttype" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Text="Export the tracking: contents" />
<table class="form">
<tr><th></th><th>Report</th><th>Data</th></tr>
<tr><td>Deliveries</td>
<td><asp:CheckBox ID="chkReportDeliveries" runat="server" Enabled='<%# IsReportFormat %>' Checked='<%# CurrentConfigurator.DeliveriesReport %>' /></td>
<td><asp:CheckBox ID="chkDataDeliveries" runat="server" Enabled='<%# IsDataFormat %>' Checked='<%# CurrentConfigurator.DeliveriesData %>' /></td></tr>
<tr><td>Opens</td>
<td><asp:CheckBox ID="chkReportOpens" runat="server" Enabled='<%# IsReportFormat %>' Checked='<%# CurrentConfigurator.OpensReport %>' /></td>
<td><asp:CheckBox ID="chkDataOpens" runat="server" Enabled='<%# IsDataFormat && AreOpensExportable %>' Checked='<%# CurrentConfigurator.OpensData %>' /></td></tr>
<tr><td>Clicks</td>
<td><asp:CheckBox ID="chkReportClicks" runat="server" Enabled='<%# IsReportFormat %>' Checked='<%# CurrentConfigurator.ClicksReport %>' /></td>
<td><asp:CheckBox ID="chkDataClicks" runat="server" Enabled='<%# IsDataFormat && AreClicksExportable %>' Checked='<%# CurrentConfigurator.ClicksData %>' /></td></tr>
</table>
<div class="savebar">
<welnoRen:PreviousButton ID="btPrevious" runat="server" OnClick="btPrevious_Click" />
<welnoRen:NextButton ID="btNext" runat="server" OnClick="btNext_Click" />
<welnoRen:CancelButton ID="btCancel" runat="server" OnClick="btCancel_Click" />
</div>
</asp:Content>
