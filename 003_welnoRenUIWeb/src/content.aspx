<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.content" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:PlaceHolder ID="_plh" runat="server" />
<welnoRen:SavePreviewBar ID="_sb" runat="server" Visible='<%# Savable %>' />
</asp:Content>
