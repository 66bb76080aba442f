<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.Mime" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<div class="mime"><code><%# GetMime() %></code></div>
<welnoRen:PreviousButton ID="_btnBack" runat="server" /> <welnoRen:DownloadButton ID="_btnDownload" runat="server" OnClick="_btnDownload_Click" />
</asp:Content>
