<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.trackingexportformat" %>
<%@ Import Namespace="welnoRen.UI.Web.Tracking" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header ID="Header1" runat="server" Text="Export the tracking: format" />
<table class="form">
<tr><td><asp:Image ID="Image1" runat="server" ImageUrl='<%# welnoRen.UI.Web.Constants.Image.FilePdfIcon %>' AlternateText="" /> Reports and data</td>
<td><ap:ImageRadioButton ID="rbPdf" runat="server" GroupName="format" Text="PDF document" Checked='<%# Format == TrackingExportFormat.Pdf %>' /><br />
<ap:ImageRadioButton ID="rbXls" runat="server" GroupName="format" Text="Excel workbook" Checked='<%# Format == TrackingExportFormat.Excel %>' /><br />
<ap:ImageRadioButton ID="rbWord" runat="server" GroupName="format" Text="Word document (reports only)" Checked='<%# Format == TrackingExportFormat.Word %>' /></td></tr>
<tr><td><asp:Image ID="Image2" runat="server" ImageUrl='<%# welnoRen.UI.Web.Constants.Image.FileCsvIcon %>' AlternateText="" /> Data only</td>
<td><ap:ImageRadioButton ID="rbXml" runat="server" GroupName="format" Text="XML file" Checked='<%# Format == TrackingExportFormat.Xml %>' /><br />
<ap:ImageRadioButton ID="rbAccess" runat="server" GroupName="format" Text="Access database" Checked='<%# Format == TrackingExportFormat.Access %>' /><br />
<ap:ImageRadioButton ID="rbCsv" runat="server" GroupName="format" Text="CSV files in a zip archive" Checked='<%# Format == TrackingExportFormat.Csv %>' /></td></tr>
</table>
<div class="savebar">
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="btNext_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="btCancel_Click" />
</div>
</asp:Content>
