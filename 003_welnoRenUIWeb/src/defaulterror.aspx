<%@ Page Language="C#" MasterPageFile="~/_default.master" Inherits="welnoRen.UI.Web.defaulterror" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<div class="error" id="ErrorMessage"><%# HttpUtility.HtmlEncode(Message) %></div>
<welnoRen:PreviousButton ID="_btBack" runat="server" />
</asp:Content>
