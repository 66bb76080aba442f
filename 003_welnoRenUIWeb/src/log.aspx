<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.log" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Note ID="_note" runat="server" Text="The log is empty." Visible='<%# IsEmpty %>' />
<asp:PlaceHolder runat="server" Visible='<%# !IsEmpty %>'><pre class="log"><%# HttpUtility.HtmlEncode(LogString) %></pre></asp:PlaceHolder>
<welnoRen:LogBar ID="sb" runat="server" />
</asp:Content>
