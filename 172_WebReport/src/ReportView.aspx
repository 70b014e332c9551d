<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportView.aspx.cs" Inherits="WebReport.ReportView" %>
<!DOCTYPE html>
<html>
<head><title>Report</title></head>
<body>
    <form id="form1" runat="server"><asp:Literal ID="js" runat="server" /></form>
</body>
</html>
