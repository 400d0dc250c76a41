/*
 * Renders the start page, handing the view a welcome message through ViewData.
 */
using GridApplication.Models;
using System.Web.Mvc;

namespace GridApplication.Controllers
{
    [HandleError]
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewData["Message"] = "Welcome to ASP.NET MVC!";

            return View();
        }
    }
}
