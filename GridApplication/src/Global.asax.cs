/*
 * Configures request routing when the application starts: area routes first, then an ignore rule
 * for handler resources and one default controller/action/id pattern.
 */
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace GridApplication
{
    public partial class MvcApplication : System.Web.HttpApplication
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Requests for .axd resources skip MVC routing and reach their handlers directly.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            // With these defaults, "/" resolves to Home/Index, and id may be omitted.
            routes.MapRoute(
                "Default",
                "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }

        protected void Application_Start()
        {
            // Areas are registered before the main routes, so area routes are tried first.
            AreaRegistration.RegisterAllAreas();

            RegisterRoutes(RouteTable.Routes);
        }
    }
}
