<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.optingenerated" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:HeaderOptInOptOut runat="server" />
<p><%= NoteText %></p>
<p>Paste this form on your web site:</p>
<welnoRen:TextArea ID="_txtHtml" runat="server" Rows="20" Columns="100" ReadOnly="true" Text='<%# CurrentHtml %>' />
<p><welnoRen:PreviousButton ID="_btnPrevious" runat="server" /> <welnoRen:OkButton ID="_btnOk" runat="server" /></p>
</asp:Content>
