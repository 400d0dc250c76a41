<%@ Application Codebehind="Global.asax.cs" Inherits="GridApplication.MvcApplication" Language="C#" %>
