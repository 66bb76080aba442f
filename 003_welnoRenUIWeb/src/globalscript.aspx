<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.globalscript" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:TextArea ID="_txtContainer" runat="server" Text='<%# ContainerText %>' />
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
