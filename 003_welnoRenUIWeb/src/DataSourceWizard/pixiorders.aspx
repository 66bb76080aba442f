<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.pixiorders" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>in an order</p>
<table class="form">
<tr><td><asp:CheckBox ID="_chkStatus" runat="server" Text="whose state is" Checked='<%# DataSource.OrderStatus %>' /></td>
<td><asp:DropDownList ID="_ddlStatusValues" runat="server" DataSource='<%# StatusValues %>' DataTextField="Name" DataValueField="Name" SelectedValue='<%# DataSource.OrderStatusValue %>' /></td></tr>
<tr><td><asp:CheckBox ID="_chkLastShipDate" runat="server" Text="shipped" Checked='<%# DataSource.OrderLastShipDate %>' /></td>
<td><asp:RadioButton ID="_rbShipDateInterval" runat="server" GroupName="ShipDate" Text="between" Checked='<%# DataSource.OrderLastShipDateType == welnoRen.UI.Web.PixiDataSource.ShipDateType.Interval %>' />
<welnoRen:CalendarPopup ID="_clpShipDateFrom" runat="server" SelectedDate='<%# DataSource.OrderLastShipDateFrom == DateTime.MinValue ? DateTime.Today : DataSource.OrderLastShipDateFrom %>' /> and
<welnoRen:CalendarPopup ID="_clpShipDateTo" runat="server" SelectedDate='<%# DataSource.OrderLastShipDateTo == DateTime.MinValue ? DateTime.Today : DataSource.OrderLastShipDateTo %>' /><br />
<asp:RadioButton ID="_rbShipDateRelative" runat="server" GroupName="ShipDate" Checked='<%# DataSource.OrderLastShipDateType == welnoRen.UI.Web.PixiDataSource.ShipDateType.Relative %>' />
<asp:DropDownList ID="_ddlShipDateRelation" runat="server" DataSource='<%# ShipDateRelations %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# ((int) DataSource.OrderLastShipDateRelation).ToString() %>' />
<asp:TextBox ID="_txtShipDateDays" runat="server" Columns="4" Text='<%# DataSource.OrderLastShipDateDays.ToString() %>' /> days ago</td></tr>
<tr><td><asp:CheckBox ID="_chkPaymentType" runat="server" Text="paid by" Checked='<%# DataSource.OrderPaymentType %>' /></td>
<td><asp:DropDownList ID="_ddlPaymentTypeValue" runat="server" DataSource='<%# PaymentTypeValues %>' DataTextField="Name" DataValueField="Name" SelectedValue='<%# DataSource.OrderPaymentTypeValue %>' /></td></tr>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
