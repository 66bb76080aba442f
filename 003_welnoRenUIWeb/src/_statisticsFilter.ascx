<%@ Control Language="C#" Inherits="welnoRen.UI.Web._statisticsFilter" %>
<%@ Register TagPrefix="uc" TagName="period" Src="~/_trackingFilterPeriod.ascx" %>
<%@ Register TagPrefix="uc" TagName="sort" Src="~/_trackingFilterSort.ascx" %>
<script type="text/javascript">
function switchRelations(ddl, stringId, otherId) {
    var text = ddl.value.split('|')[1] != 'other';
    document.getElementById(stringId).style.display = text ? '' : 'none';
    document.getElementById(otherId).style.display = text ? 'none' : '';
}
function setCustomVisibility(ddl, customId) {
    document.getElementById(customId).style.display = ddl.value.split('|')[0] == 'custom' ? '' : 'none';
}
function displayValues(ddl, valueId) {
    var none = ['IsEmpty', 'IsNotEmpty', 'IsNull', 'IsNotNull'].indexOf(ddl.value) >= 0;
    document.getElementById(valueId).style.visibility = none ? 'hidden' : '';
}
function adjustLayout() {
}
</script>
<asp:UpdatePanel ID="trackingFilter" runat="server">
<ContentTemplate>
<asp:HiddenField ID="ihDirty" runat="server" Value="False" />
<asp:Panel ID="Expand" runat="server" CssClass="filterTitle">
<asp:ImageButton ID="_imgExpandCollapse" runat="server" ImageUrl="~/images/filter.gif" AlternateText="Filter" OnClientClick="return false;" />
Filter: <%# HttpUtility.HtmlEncode(CalendarString) %>
</asp:Panel>
<ajaxToolkit:CollapsiblePanelExtender ID="cpe" runat="server" TargetControlID="Collapse" ExpandControlID="Expand" CollapseControlID="Expand" Collapsed='<%# Filter.IsEmpty %>' />
<asp:Panel ID="Collapse" runat="server" CssClass="filter">
<welnoRen:Header ID="Header1" runat="server" Text="Messages sent" />
<table class="form">
<tr><td>From</td><td><welnoRen:TextBox ID="txtBegin" runat="server" Columns="12" Text='<%# ActivePlus.Text.Dates.ToDateString(BeginDate) %>' AutoPostBack="true" OnTextChanged="txtBegin_TextChanged" /></td>
<td>to</td><td><welnoRen:TextBox ID="txtEnd" runat="server" Columns="12" Text='<%# ActivePlus.Text.Dates.ToDateString(EndDate) %>' AutoPostBack="true" OnTextChanged="txtEnd_TextChanged" /></td>
<td><uc:period ID="uxPeriod" runat="server" Range='<%# Range %>' DirtyControl='<%# ihDirty %>' TargetControlID="txtBegin" /></td></tr>
<tr><td></td><td><welnoRen:Calendar ID="calBegin" runat="server" SelectedDate='<%# BeginDate %>' VisibleDate='<%# BeginDate %>' OnSelectionChanged="calBegin_SelectionChanged" /></td>
<td></td><td><welnoRen:Calendar ID="calEnd" runat="server" SelectedDate='<%# EndDate %>' VisibleDate='<%# EndDate %>' OnSelectionChanged="calEnd_SelectionChanged" /></td><td></td></tr>
</table>
<welnoRen:Header ID="Header2" runat="server" Text="Conditions" />
<asp:RadioButton ID="rbOneCond" runat="server" GroupName="operator" Checked='<%# Matches.Operator != welnoRen.Model.OperatorValue.And %>' />
<welnoRen:HtmlEncoder ID="HtmlEncoder1" runat="server" Text="Messages that meet one of the conditions" />
<asp:RadioButton ID="rbAllCond" runat="server" GroupName="operator" Checked='<%# Matches.Operator == welnoRen.Model.OperatorValue.And %>' />
<welnoRen:HtmlEncoder ID="HtmlEncoder2" runat="server" Text="Messages that meet all the conditions" />
<table class="form">
<asp:Repeater ID="rptMatches" runat="server" DataSource='<%# Matches %>' OnItemDataBound="rptMatches_ItemDataBound">
<ItemTemplate>
<tr><td><welnoRen:TrackingFilterColumnDropDownList ID="ddlColumn" runat="server" FilterType='<%# FilterType %>' /></td>
<td><welnoRen:TextBox ID="txtCustom" runat="server" Columns="12" /></td>
<td><asp:DropDownList ID="ddlStringRelation" runat="server" DataSource='<%# StringRelationItems %>' DataTextField="Text" DataValueField="Value" />
<asp:DropDownList ID="ddlOtherRelation" runat="server" DataSource='<%# AllRelationItems %>' DataTextField="Text" DataValueField="Value" /></td>
<td><welnoRen:TextBox ID="txtValue" runat="server" /></td>
<td><asp:LinkButton ID="lnkDeleteFilter" runat="server" Text="Delete" OnClick="lnkDeleteFilter_Click" /></td></tr>
</ItemTemplate>
</asp:Repeater>
</table>
<ap:RollOverButton ID="lnkAddFilter" runat="server" Text="Add a condition" OnClick="lnkAddFilter_Click" />
<welnoRen:Container ID="ctnSort" runat="server" EnableContent='<%# Filter is welnoRen.Model.Tracking.Filtering.SortFilter %>'>
<uc:sort ID="uxSort" runat="server" />
</welnoRen:Container>
<div class="savebar">
<asp:Label ID="lblWarning" runat="server" Text="The filter has changed: apply it to see the figures it gives." />
<welnoRen:OkButton ID="btnApply" runat="server" OnClick="btnApply_Click" />
<ap:HtmlWhitespace ID="HtmlWhiteSpace2" runat="server" />
<welnoRen:CancelButton ID="btnCancel" runat="server" OnClick="btnCancel_Click" />
</div>
</asp:Panel>
</ContentTemplate>
</asp:UpdatePanel>
