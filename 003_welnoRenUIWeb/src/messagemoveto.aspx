<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.messagemoveto" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Move the selected messages to the folder:</p>
<asp:Literal ID="ltlFolders" runat="server" Text='<%# RadioButtonListString %>' />
<welnoRen:SaveBar ID="_sb" runat="server" />
</asp:Content>
