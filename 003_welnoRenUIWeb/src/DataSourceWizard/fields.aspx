<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardfield" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<table class="form">
<tr><td>E-mail</td><td><asp:DropDownList ID="_ddlEmail" runat="server" DataSource='<%# Fields %>' DataTextField="Value" DataValueField="Key" SelectedValue='<%# GetSelectedValue(CurrentContainer.EmailColumn) %>' /></td></tr>
<asp:PlaceHolder runat="server" Visible='<%# welnoRen.UI.Web.Common.License.Sms %>'>
<tr><td>Mobile</td><td><asp:DropDownList ID="_ddlSms" runat="server" DataSource='<%# Fields %>' DataTextField="Value" DataValueField="Key" SelectedValue='<%# GetSelectedValue(CurrentContainer.SmsColumn) %>' /></td></tr>
</asp:PlaceHolder>
<asp:PlaceHolder runat="server" Visible='<%# welnoRen.UI.Web.ProjectLists.ListType == welnoRen.Model.ListType.Receivers %>'>
<tr><td>First name</td><td><asp:DropDownList ID="_ddlFirstName" runat="server" DataSource='<%# Fields %>' DataTextField="Value" DataValueField="Key" SelectedValue='<%# GetSelectedValue(CurrentContainer.FirstNameColumn) %>' />
<asp:Label ID="_lblFirstNameOptional" runat="server" Text="(optional)" /></td></tr>
<tr><td>Last name</td><td><asp:DropDownList ID="_ddlLastName" runat="server" DataSource='<%# Fields %>' DataTextField="Value" DataValueField="Key" SelectedValue='<%# GetSelectedValue(CurrentContainer.LastNameColumn) %>' />
<asp:Label ID="_lblLastNameOptional" runat="server" Text="(optional)" /></td></tr>
</asp:PlaceHolder>
</table>
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
