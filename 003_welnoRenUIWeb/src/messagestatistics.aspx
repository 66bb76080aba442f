<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.messagestatistics" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<script type="text/javascript">
function chk() { return document.getElementById('<%= chkRecordStatistics.ClientID %>'); }
function toggleEnableTracking() { var on = chk().checked; document.getElementById('<%= ddlTrackingModes.ClientID %>').disabled = !on; document.getElementById('<%= chkAnonymous.ClientID %>').disabled = !on; }
function toggle(i) { for (var t = 0; t < tabs_array.length; t++) { tabs_array[t].className = t == i ? 'tabSelected' : 'tab'; document.getElementById('fieldtab' + t).style.display = t == i ? '' : 'none'; } }
function fieldList() { var v = document.getElementById('<%= txtFields.ClientID %>').value.split(','), r = []; for (var i = 0; i < v.length; i++) { var f = v[i].replace(/^\s+|\s+$/g, '').replace(/^\[(.*)\]$/, '$1'); if (f) r.push(f.toLowerCase()); } return r; }
function isMandatory(f) { for (var i = 0; i < mandatory_fields_array.length; i++) if (mandatory_fields_array[i].toLowerCase() == f.toLowerCase()) return true; return false; }
function setCheckBoxes() { var l = fieldList(); for (var i = 0; i < checkboxes_array.length; i++) { var m = isMandatory(fields_array[i]); checkboxes_array[i].checked = m || l.indexOf(fields_array[i].toLowerCase()) >= 0; checkboxes_array[i].disabled = m; } }
function setSisterCheckBoxes(c) { var f; for (var i = 0; i < checkboxes_array.length; i++) if (checkboxes_array[i] == c) f = fields_array[i].toLowerCase(); for (var i = 0; i < checkboxes_array.length; i++) if (fields_array[i].toLowerCase() == f) checkboxes_array[i].checked = c.checked; }
function setTextBox() { var r = [], seen = {}; for (var i = 0; i < checkboxes_array.length; i++) { var f = fields_array[i]; if (checkboxes_array[i].checked && !isMandatory(f) && !seen[f.toLowerCase()]) { seen[f.toLowerCase()] = 1; r.push('[' + f + ']'); } } document.getElementById('<%= txtFields.ClientID %>').value = r.join(','); }
function updateUi() { var on = chk().checked; for (var i = 0; i < checkboxes_array.length; i++) if (!isMandatory(fields_array[i])) checkboxes_array[i].disabled = !on; document.getElementById('<%= txtFields.ClientID %>').disabled = !on; }
</script>
<welnoRen:Container ID="Container1" runat="server" EnableContent='<%# IsTrackingConfigurable %>'>
<welnoRen:Header ID="Header1" runat="server" Text="Message statistics" />
<ap:ImageCheckBox ID="chkRecordStatistics" runat="server" Text="Record the statistics of the messages" Checked='<%# Statistics.RecordMessagesStatistics %>' onclick='<%# EnableTrackingClickFunction %>' />
<p>List columns kept with the statistics</p>
<welnoRen:TabItemsUl ID="_ulFieldTabs" runat="server" List='<%# InnerTabs %>' TabClass="tab" SelectedTabClass="tabSelected" OnPreRender="_ulFieldTabs_PreRender" />
<div id="fieldtab0">
<asp:Repeater ID="_rptLists" runat="server" DataSource='<%# Statistics.ListsColumns %>'>
<ItemTemplate><div><%# HttpUtility.HtmlEncode((string)Eval("Key")) %></div>
<asp:Repeater ID="_rptColumns" runat="server" DataSource='<%# Eval("Value") %>' OnItemDataBound="rptColumns_ItemDataBound">
<ItemTemplate><ap:ImageCheckBox ID="chk" runat="server" Checked='<%# Eval("Selected") %>' /><br /></ItemTemplate>
</asp:Repeater></ItemTemplate>
</asp:Repeater>
</div>
<div id="fieldtab1" style="display:none">
<welnoRen:TextBox ID="txtFields" runat="server" Columns="60" Text='<%# Statistics.ListsColumns.ToString() %>' onchange="setCheckBoxes();" />
</div>
<welnoRen:Header ID="Header2" runat="server" Text="Tracking" />
<table class="form">
<tr><td>Track</td><td><asp:DropDownList ID="ddlTrackingModes" runat="server" DataSource='<%# TrackingModes %>' DataTextField="Text" DataValueField="Value" SelectedValue='<%# TrackingModeValue %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="chkAnonymous" runat="server" Text="Anonymous tracking" Checked='<%# Tracking.Anonymous %>' /></td></tr>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
</welnoRen:Container>
</asp:Content>
