<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Voorraad</title></head>
<body>
    <% using (Html.BeginForm("Index", "Voorraad", FormMethod.Get)) { %>
        <% foreach (var parameter in typeof(GridApplication.Controllers.VoorraadController).GetMethod("Index").GetParameters()) { %>
            <label><%: parameter.Name %>
            <% if (parameter.Name.StartsWith("Lengte")) { %>
                <select name="<%: parameter.Name %>" data-value="<%: Request[parameter.Name] %>"><option></option></select>
            <% } else { %>
                <%: Html.TextBox(parameter.Name) %>
            <% } %>
            </label>
        <% } %>
        <input type="submit" value="Search" />
    <% } %>
    <h3>Voorraad</h3>
    <% Html.RenderPartial("Grid", typeof(GridApplication.Models.ViewModels.ActueleVoorraadViewModel), new ViewDataDictionary { { "Id", "voorraad" }, { "Url", Url.Action("_AjaxVoorraadDataBinding") }, { "PageSize", ViewData["PageSize"] } }); %>
    <h3>Gelijke partijen</h3>
    <% Html.RenderPartial("Grid", typeof(GridApplication.Models.GelijkePartijenModel), new ViewDataDictionary { { "Id", "gelijkePartijen" }, { "Url", Url.Action("_UpdateGrid") }, { "PageSize", ViewData["PageSize"] } }); %>
    <script>
        grids.voorraad.select = function (lot) {
            grids.gelijkePartijen.url = '<%= Url.Action("_AjaxGelijkePartijenDataBinding") %>?LstregID=' + lot.LstregID;
            grids.gelijkePartijen.load(1);
        };
        var lengtes = new XMLHttpRequest();
        lengtes.open('GET', '<%= Url.Action("_Lengtes") %>');
        lengtes.onload = function () {
            document.querySelectorAll('select').forEach(function (select) {
                JSON.parse(lengtes.responseText).forEach(function (item) { select.add(new Option(item.Text, item.Value)); });
                select.value = select.getAttribute('data-value');
            });
        };
        lengtes.send();
    </script>
</body>
</html>
