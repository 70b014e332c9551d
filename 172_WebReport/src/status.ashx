<%@ WebHandler Language="C#" CodeBehind="status.ashx.cs" Class="WebReport.status" %>
