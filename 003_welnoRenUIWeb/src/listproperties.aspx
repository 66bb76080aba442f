<%@ Page Language="C#" MasterPageFile="~/_tabWpMaster.master" Inherits="welnoRen.UI.Web.listproperties" %>
<%@ Register TagPrefix="uc" TagName="channels" Src="~/_channels.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<asp:HiddenField ID="hfRules" runat="server" />
<input type="hidden" id="_ihDirty" runat="server" />
<asp:HiddenField ID="_ihPassword" runat="server" Value='<%# CurrentList.Password %>' />
<table class="form">
<tr><td>Name</td><td><asp:TextBox ID="_txtListName" runat="server" Columns="40" MaxLength="255" Text='<%# CurrentList.Name %>' /></td></tr>
<tr><td></td><td><ap:ImageCheckBox ID="_chkEnabled" runat="server" Text="Enabled" Checked='<%# CurrentList.Enabled %>' /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# CurrentList.IsSharedList %>'>
<tr><td>Shared list</td><td><asp:DropDownList ID="_ddlSharedLists" runat="server" DataSource='<%# SharedLists %>' DataTextField="Text" DataValueField="Value" /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder runat="server" Visible='<%# !CurrentList.IsSharedList %>'>
<tr><td>Connection string</td><td><asp:TextBox ID="_txtConnectionString" runat="server" Columns="80" AutoPostBack="true" OnTextChanged="_txtConnectionString_TextChanged" Text='<%# CurrentList.EncryptedConnectionString %>' /></td></tr>
<tr><td valign="top">SQL query</td><td><asp:TextBox ID="_txtSqlQuery" runat="server" TextMode="MultiLine" Rows="3" Columns="60" AutoPostBack="true" OnTextChanged="_txtSqlQuery_TextChanged" Text='<%# CurrentList.SqlQuery %>' />
<span id="_spaPredefined" runat="server"><br />Table: <asp:DropDownList ID="_ddlPredefined" runat="server" DataSource='<%# PredefinedQueries %>' DataTextField="Text" DataValueField="Value" /></span></td></tr>
</asp:PlaceHolder>
<tr><td valign="top">Channels</td><td><uc:channels ID="_rptChannels" runat="server" DataSource='<%# CurrentList.Channels %>' OnItemDataBound="_rptChannels_ItemDataBound" OnChannelMoveUpClick="ChannelMoveUp_Click" OnChannelMoveDownClick="ChannelMoveDown_Click" /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# CurrentList is welnoRen.Model.ReceiversList %>'>
<tr><td></td><td><ap:ImageCheckBox ID="_chkGlobalScript" runat="server" Text="The global script gives the records" Checked='<%# CurrentList is welnoRen.Model.ReceiversList && ((welnoRen.Model.ReceiversList)CurrentList).UseScript %>' /></td></tr>
</asp:PlaceHolder>
<tr><td>E-mail</td><td><span class="byList"><asp:DropDownList ID="_ddlEmail" runat="server" DataSource='<%# Fields %>' DataTextField="Text" DataValueField="Value" /></span>
<span class="byScript"><asp:TextBox ID="_txtEmail" runat="server" Text='<%# CurrentList.EmailColumn == null ? "" : CurrentList.EmailColumn.Name %>' /></span>
<asp:Label ID="_lblEmailOptional" runat="server" Text="(optional)" /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# welnoRen.UI.Web.Common.License.Sms %>'>
<tr><td>Mobile</td><td><span class="byList"><asp:DropDownList ID="_ddlSms" runat="server" DataSource='<%# Fields %>' DataTextField="Text" DataValueField="Value" /></span>
<span class="byScript"><asp:TextBox ID="_txtSms" runat="server" Text='<%# CurrentList.SmsColumn == null ? "" : CurrentList.SmsColumn.Name %>' /></span>
<asp:Label ID="_lblSmsOptional" runat="server" Text="(optional)" /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder runat="server" Visible='<%# CurrentList is welnoRen.Model.ReceiversList %>'>
<tr><td>First name</td><td><span class="byList"><asp:DropDownList ID="_ddlFirstName" runat="server" DataSource='<%# Fields %>' DataTextField="Text" DataValueField="Value" /></span>
<span class="byScript"><asp:TextBox ID="_txtFirstName" runat="server" Text='<%# CurrentList is welnoRen.Model.ReceiversList && ((welnoRen.Model.ReceiversList)CurrentList).FirstNameColumn != null ? ((welnoRen.Model.ReceiversList)CurrentList).FirstNameColumn.Name : "" %>' /></span></td></tr>
<tr><td>Last name</td><td><span class="byList"><asp:DropDownList ID="_ddlLastName" runat="server" DataSource='<%# Fields %>' DataTextField="Text" DataValueField="Value" /></span>
<span class="byScript"><asp:TextBox ID="_txtLastName" runat="server" Text='<%# CurrentList is welnoRen.Model.ReceiversList && ((welnoRen.Model.ReceiversList)CurrentList).LastNameColumn != null ? ((welnoRen.Model.ReceiversList)CurrentList).LastNameColumn.Name : "" %>' /></span></td></tr>
</asp:PlaceHolder>
</table>
<welnoRen:SaveBar ID="_sb" runat="server" />
<script type="text/javascript">
function setDirtyFlag() {
	document.getElementById('<%= _ihDirty.ClientID %>').value = 'yes';
	if (window.setSaveBarDirty)
		setSaveBarDirty();
}
function setOptionalVisible(chk, label) {
	document.getElementById(label).style.visibility = chk.checked ? 'hidden' : 'visible';
}
function setSqlQuery() {
	var predefined = document.getElementById('<%= _ddlPredefined.ClientID %>');
	if (predefined.value.length > 0) {
		document.getElementById('<%= _txtSqlQuery.ClientID %>').value = predefined.value;
		setDirtyFlag();
		__doPostBack('<%= _txtSqlQuery.UniqueID %>', '');
	}
}
function setGlobalScriptUI() {
	var chk = document.getElementById('<%= _chkGlobalScript.ClientID %>');
	var script = chk != null && chk.checked;
	var spans = document.getElementsByTagName('span');
	for (var i = 0; i < spans.length; i++) {
		if (spans[i].className == 'byList')
			spans[i].style.display = script ? 'none' : '';
		else if (spans[i].className == 'byScript')
			spans[i].style.display = script ? '' : 'none';
	}
}
setGlobalScriptUI();
</script>
</asp:Content>
<asp:Content ContentPlaceHolderID="_plhRight" runat="server">
<welnoRen:WebPart ID="_wpProp" runat="server" Name="List" Items='<%# ListPropertiesItems %>' OnClick="_wpProp_Click" />
</asp:Content>
