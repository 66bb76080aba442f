<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.trackingexportfilename" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header ID="Header1" runat="server" Text="Export the tracking: file name" />
<asp:TextBox ID="txtFileName" runat="server" Columns="40" Text='<%# ReportFileName %>' /> <%# HttpUtility.HtmlEncode(FileExtension) %>
<div class="savebar">
<welnoRen:PreviousButton ID="btPrevious" runat="server" OnClick="btPrevious_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace2" runat="server" />
<welnoRen:DownloadButton ID="btDownload" runat="server" OnClick="btDownload_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace1" runat="server" />
<welnoRen:CancelButton ID="btCancel" runat="server" OnClick="btCancel_Click" />
</div>
</asp:Content>
