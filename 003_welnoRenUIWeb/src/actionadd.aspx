<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.actionadd" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# welnoRen.UI.Web.Constants.Image.AddIcon %>' Text="Add an action" HelpID="rule.action.new" />
<p>Choose the kind of action:</p>
<asp:ListBox ID="_lstActions" runat="server" Rows="12" DataSource='<%# Actions %>' DataTextField="Label" />
<welnoRen:NextBar ID="_sb" runat="server" />
</asp:Content>
