<%@ Control Language="C#" Inherits="welnoRen.UI.Web._trackingFilterSort" %>
<welnoRen:Header ID="Header3" runat="server" Text="Order" />
<welnoRen:TrackingFilterColumnDropDownList ID="ddlSortedColumn" runat="server" FilterType='<%# ((welnoRen.UI.Web._statisticsFilter) NamingContainer).FilterType %>' />
<asp:DropDownList ID="ddlSortOrder" runat="server" AppendDataBoundItems="true" DataSource='<%# TrackingSortOrderItems %>' DataTextField="Text" DataValueField="Value">
<asp:ListItem Text="As sent" Value="" />
</asp:DropDownList>
