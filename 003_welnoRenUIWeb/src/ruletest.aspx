<%@ Page Language="C#" MasterPageFile="~/_tabMaster.master" Inherits="welnoRen.UI.Web.ruletest" %>
<asp:Content ContentPlaceHolderID="_plhCenter" runat="server">
<welnoRen:Header runat="server" Icon='<%# welnoRen.UI.Web.Constants.Image.TestIcon %>' Text="Test the rules" HelpID="rule.test" />
<p>Choose a message file (.eml), then click Test: the engine tells what it does with such a message.</p>
<ap:FileUpload ID="_fu" runat="server" OnFileReceived="_fu_FileReceived" />
<div><welnoRen:TextArea ID="_txtTest" runat="server" Rows="16" Columns="90" ReadOnly="true" Visible="false" /></div>
<welnoRen:TestBar ID="_sb" runat="server" />
</asp:Content>
