<%@ Control Language="C#" Inherits="System.Web.Mvc.ViewUserControl" %>
<%-- A grid of the model type's properties, headed by their display names, filled a page at a time
     by POST to ViewData["Url"]; window.grids[ViewData["Id"]] holds its url, load(page) and select(row). --%>
<% var columns = ModelMetadataProviders.Current.GetMetadataForProperties(null, (Type)Model).ToList();
   string id = (string)ViewData["Id"]; %>
<table id="<%: id %>" border="1">
    <thead><tr><% foreach (ModelMetadata column in columns) { %><th><%: column.GetDisplayName() %></th><% } %></tr></thead>
    <tbody></tbody>
</table>
<p id="<%: id %>-pager"><button type="button">&lt;</button> <span></span> <button type="button">&gt;</button></p>
<script>
(function () {
    var names = '<%= string.Join(",", columns.Select(c => c.PropertyName)) %>'.split(',');
    var grids = window.grids = window.grids || {};
    var grid = grids['<%: id %>'] = { url: '<%= ViewData["Url"] %>', size: <%= ViewData["PageSize"] %>, page: 1, pages: 1 };
    var table = document.getElementById('<%: id %>'), pager = document.getElementById('<%: id %>-pager');
    grid.load = function (page) {
        var request = new XMLHttpRequest();
        request.open('POST', grid.url);
        request.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        request.onload = function () {
            var answer = JSON.parse(request.responseText), body = table.tBodies[0];
            grid.page = page;
            grid.pages = Math.max(1, Math.ceil(answer.total / grid.size));
            body.innerHTML = '';
            answer.data.forEach(function (item) {
                var row = body.insertRow();
                names.forEach(function (name) {
                    var date = /^\/Date\((-?\d+)\)\/$/.exec(item[name]);
                    row.insertCell().textContent = date ? new Date(+date[1]).toLocaleDateString() : item[name];
                });
                row.onclick = function () { if (grid.select) grid.select(item); };
            });
            pager.children[1].textContent = 'page ' + page + ' of ' + grid.pages;
        };
        request.send('page=' + page + '&size=' + grid.size);
    };
    pager.children[0].onclick = function () { if (grid.page > 1) grid.load(grid.page - 1); };
    pager.children[2].onclick = function () { if (grid.page < grid.pages) grid.load(grid.page + 1); };
    grid.load(1);
})();
</script>
