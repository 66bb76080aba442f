<%@ Control Language="C#" Inherits="welnoRen.UI.Web._trackingInformation" %>
<welnoRen:Header ID="Header1" runat="server" Text="Information" />
<p><%# HttpUtility.HtmlEncode(FirstMessageSentDateString) %></p>
