<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.previewmime" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:PreviewNavBar ID="_oPvwNavBar" runat="server" />
<iframe src="<%# HttpUtility.HtmlAttributeEncode(FrameUrl) %>" width="99%" height="500"></iframe>
</asp:Content>
