<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.preview" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:PreviewNavBar ID="_oPvwNavBar" runat="server" />
<asp:PlaceHolder ID="_plhPreview" runat="server" />
</asp:Content>
