// Stand-in for Telerik.Web.Mvc, which no registry here serves: only GridModel and GridAction,
// the two members VoorraadController uses, written from that caller.
using System.Collections;
using System.Linq;
using System.Web.Mvc;

namespace Telerik.Web.Mvc
{
    /// <summary>
    /// The rows of a grid and their count.
    /// </summary>
    public class GridModel
    {
        public GridModel(IEnumerable data)
        {
            Data = data;
            Total = data.Cast<object>().Count();
        }

        public IEnumerable Data { get; private set; }

        public int Total { get; private set; }
    }

    /// <summary>
    /// Answers an action whose view model is a GridModel with JSON {"data": [...], "total": N}:
    /// page "page" of "size" rows when the request gives both, else all rows.
    /// </summary>
    public class GridActionAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            ViewResult view = filterContext.Result as ViewResult;
            GridModel grid = view == null ? null : view.ViewData.Model as GridModel;
            if (grid == null)
            {
                return;
            }

            var rows = grid.Data.Cast<object>();
            int page, size;
            if (int.TryParse(filterContext.HttpContext.Request["page"], out page) && int.TryParse(filterContext.HttpContext.Request["size"], out size))
            {
                rows = rows.Skip((page - 1) * size).Take(size);
            }

            filterContext.Result = new JsonResult
            {
                Data = new { data = rows.ToList(), total = grid.Total },
                JsonRequestBehavior = JsonRequestBehavior.AllowGet
            };
        }
    }
}
