<%@ Control Language="C#" Inherits="Dralelix.AspxWorkflow.Forms.Task2" %>
<h3>Task2: 第2步审批</h3>
<asp:TextBox ID="txtMsg" runat="server" TextMode="MultiLine" />
<asp:RadioButtonList ID="radioPass" runat="server">
    <asp:ListItem>pass</asp:ListItem>
    <asp:ListItem>fail</asp:ListItem>
</asp:RadioButtonList>
<asp:Button ID="BtnSubmit" runat="server" Text="提交" OnClick="BtnSubmit_Click" />
