<%@ Application Codebehind="Global.asax.cs" Inherits="WebReport.Global" Language="C#" %>
