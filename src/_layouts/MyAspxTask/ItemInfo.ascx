<%@ Control Language="C#" Inherits="Dralelix.AspxWorkflow.Forms.ItemInfo" %>
<p>申请人: <%: UserName %></p>
<p>请假原因: <%: UserMsg %></p>
<p>请假天数: <%: Days %></p>
