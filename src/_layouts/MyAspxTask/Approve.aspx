<%@ Page Language="C#" Inherits="Dralelix.AspxWorkflow.Forms.Approve" %>
<%@ Register TagPrefix="uc" TagName="ItemInfo" Src="ItemInfo.ascx" %>
<html>
<body>
    <form id="form1" runat="server">
        <uc:ItemInfo ID="ItemInfoControl" runat="server" />
        <asp:Panel ID="TaskPanel" runat="server" />
    </form>
</body>
</html>
