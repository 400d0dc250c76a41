<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>GridApplication</title></head>
<body>
    <h2><%: ViewData["Message"] %></h2>
    <p><%: Html.ActionLink("Voorraad", "Index", "Voorraad") %></p>
</body>
</html>
