<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardproviders" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>Where do the list's records come from?</p>
<welnoRen:DataProviderList ID="_dplSources" runat="server" Container='<%# CurrentContainer %>' />
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
