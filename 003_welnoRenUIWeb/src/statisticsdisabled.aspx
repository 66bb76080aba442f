<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.trackingdisabled" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Note runat="server" Html='<%# NoteHtml %>' />
</asp:Content>
