<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.conditionadd" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# welnoRen.UI.Web.Constants.Image.ConditionIcon %>' Text="Add a condition" HelpID='<%# GetAddConditionHelpID() %>' />
<p>Choose the kind of condition:</p>
<asp:ListBox ID="_lstConditions" runat="server" Rows="18" DataSource='<%# Conditions %>' DataTextField="Label" />
<welnoRen:NextBar ID="_sb" runat="server" />
</asp:Content>
