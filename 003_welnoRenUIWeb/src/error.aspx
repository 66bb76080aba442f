<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.error" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<div class="error" id="ErrorMessage"><welnoRen:HtmlEncoder ID="_lblMessage" runat="server" Text='<%# Message %>' /></div>
<welnoRen:PreviousButton ID="_btBack" runat="server" />
</asp:Content>
