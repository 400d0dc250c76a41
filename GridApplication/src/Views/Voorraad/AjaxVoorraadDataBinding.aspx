<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Voorraad</title></head>
<body>
    <% Html.RenderPartial("Grid", typeof(GridApplication.Models.ViewModels.ActueleVoorraadViewModel), new ViewDataDictionary { { "Id", "voorraad" }, { "Url", Url.Action("_AjaxVoorraadDataBinding") }, { "PageSize", 10 } }); %>
</body>
</html>
