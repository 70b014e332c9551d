<%@ WebHandler Language="C#" CodeBehind="login.ashx.cs" Class="WebReport.login" %>
