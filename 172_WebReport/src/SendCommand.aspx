<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SendCommand.aspx.cs" Inherits="WebReport.SendCommand" %>
<!DOCTYPE html>
<html>
<head><title>SendCommand</title></head>
<body>
    <form id="form1" runat="server">
        <asp:Panel ID="Panel1" runat="server">
            <asp:DropDownList ID="unitSelect" runat="server" OnInit="unitSelect_Init" />
            <asp:DropDownList ID="typeSelect" runat="server" OnInit="typeSelect_Init" />
            <asp:TextBox ID="timeTextBox" runat="server" TextMode="MultiLine" />
            <asp:LinkButton ID="LinkButton1" runat="server" OnClick="LinkButton1_Click">OK</asp:LinkButton>
            <asp:Literal ID="Literal1" runat="server" />
        </asp:Panel>
    </form>
</body>
</html>
