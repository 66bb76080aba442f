<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.pixicustomers" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Customers</p>
<table class="form">
<tr><td><asp:CheckBox ID="_chkTurnover" runat="server" Text="whose turnover is" Checked='<%# DataSource.CustomerTurnover %>' /></td>
<td><asp:DropDownList ID="_ddlTurnoverRelation" runat="server" DataSource='<%# TurnoverRelations %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ((int) DataSource.CustomerTurnoverRelation).ToString() %>' />
<asp:TextBox ID="_txtTurnoverValue" runat="server" Columns="8" Text='<%# DataSource.CustomerTurnoverValue.ToString() %>' /></td></tr>
<tr><td colspan="2"><asp:CheckBox ID="_chkNoReturns" runat="server" Text="who returned nothing" Checked='<%# DataSource.CustomerNoReturns %>' /></td></tr>
<tr><td colspan="2"><asp:CheckBox ID="_chkNotBlocked" runat="server" Text="who are not blocked" Checked='<%# DataSource.CustomerNotBlocked %>' /></td></tr>
<tr><td colspan="2"><asp:CheckBox ID="_chkNoOpenOrders" runat="server" Text="who have no open order" Checked='<%# DataSource.CustomerNoOpenOrders %>' /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
