<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.datasourcewizardchannel" %>
<%@ Register TagPrefix="uc" TagName="channels" Src="~/_channels.ascx" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<p>The channels the list's records are reached by, in the order they are tried:</p>
<uc:channels ID="_oChannels" runat="server" DataSource='<%# CurrentContainer.Channels %>' OnChannelMoveUpClick="ChannelMoveUp_Click" OnChannelMoveDownClick="ChannelMoveDown_Click" />
<div class="bb">
<welnoRen:PreviousButton ID="_btPrevious" runat="server" OnClick="_btPrevious_Click" />
<welnoRen:NextButton ID="_btNext" runat="server" OnClick="_btNext_Click" />
<welnoRen:CancelButton ID="_btCancel" runat="server" OnClick="_btCancel_Click" />
</div>
</asp:Content>
