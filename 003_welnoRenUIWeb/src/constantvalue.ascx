<%@ Control Language="C#" Inherits="welnoRen.UI.Web._constantvalue" %>
<input type="hidden" id="_ihType" runat="server" value='<%# ValueType.ToString() %>' />
<span id="<%= ClientID %>_String"><welnoRen:TextBox ID="_txtString" runat="server" Columns="40" Text='<%# StringValue %>' /></span>
<span id="<%= ClientID %>_Numeric"><welnoRen:TextBox ID="_txtNumeric" runat="server" Columns="12" Text='<%# NumericValue.ToString() %>' /></span>
<span id="<%= ClientID %>_DateTime"><welnoRen:CalendarPopup ID="_clpDate" runat="server" SelectedDate='<%# DateValue %>' /></span>
<span id="<%= ClientID %>_Boolean"><asp:ListBox ID="_lstBool" runat="server" Rows="2" DataSource='<%# BoolItems %>' DataTextField="Text" DataValueField="Value" SelectedIndex='<%# BoolValueIndex %>' /></span>
<script type="text/javascript">
// Shows the editor of a value type (String, Memo, Numeric, DateTime, Boolean; None hides them all)
// and tells the postback which one is in use.
function setConstantValueType(type) {
	document.getElementById('<%= _ihType.ClientID %>').value = type;
	var kinds = ['String', 'Numeric', 'DateTime', 'Boolean'];
	for (var i = 0; i < kinds.length; i++)
		document.getElementById('<%= ClientID %>_' + kinds[i]).style.display = (kinds[i] == type || (type == 'Memo' && kinds[i] == 'String')) ? '' : 'none';
}
setConstantValueType(document.getElementById('<%= _ihType.ClientID %>').value);
</script>
