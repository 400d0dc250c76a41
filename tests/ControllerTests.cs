/*
 * Tests for the MVC layer: where routes lead, the home controller's welcome message and error
 * view, the page size the stock page takes from the session, and the data of the stock, lengths
 * and update grids. Controllers that read Session or Response get a FakeHttpContext through
 * Attach. The others are created bare, and their results are cast to ViewResult or JsonResult.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using GridApplication.Controllers;
using GridApplication.Models.ViewModels;
using Telerik.Web.Mvc;
using Xunit;

namespace GridApplication.Tests
{
    public class ControllerTests
    {
        [Fact]
        public void RoutesLeadToTheActionsAndPassAxdResources()
        {
            RouteCollection routes = new RouteCollection();
            MvcApplication.RegisterRoutes(routes);
            // Route by route: RouteCollection.GetRouteData switches Mono to the web configuration,
            // which has no connection string for the database tests running beside this one.
            Func<string, RouteData> route = path => routes.Select(r => r.GetRouteData(new FakeHttpContext(path))).First(d => d != null);
            // Joins the matched route's controller and action values, giving for example
            // "Home/Index" for the root path.
            Func<string, string> action = path => { RouteValueDictionary values = route(path).Values; return values["controller"] + "/" + values["action"]; };
            Assert.Equal("Home/Index", action("~/"));
            Assert.Equal("Voorraad/_Lengtes", action("~/Voorraad/_Lengtes"));
            // Requests for .axd resources must not reach a controller: the route they match has to
            // carry a StopRoutingHandler, so routing leaves them to their normal handler.
            Assert.IsType<StopRoutingHandler>(route("~/WebResource.axd/x").RouteHandler);
        }

        [Fact]
        public void HomeIndexShowsTheWelcome()
        {
            Assert.Equal("Welcome to ASP.NET MVC!", ((ViewResult)new HomeController().Index()).ViewData["Message"]);
        }

        [Fact]
        public void HomeErrorsRenderTheErrorView()
        {
            HomeController controller = FakeHttpContext.Attach(new HomeController());
            ExceptionContext context = new ExceptionContext(controller.ControllerContext, new InvalidOperationException());
            // No MVC pipeline runs here, so each exception filter declared on HomeController is
            // applied by hand. FakeHttpContext reports custom errors as on, because a HandleError
            // filter does nothing when they are off.
            foreach (IExceptionFilter filter in typeof(HomeController).GetCustomAttributes(typeof(IExceptionFilter), true))
            {
                filter.OnException(context);
            }
            Assert.Equal("Error", ((ViewResult)context.Result).ViewName);
        }

        [Fact]
        public void IndexPageSizeIsTenUntilTheSessionHoldsOne()
        {
            VoorraadController controller = FakeHttpContext.Attach(new VoorraadController());
            // Index is called with all fifteen arguments null, so the session alone decides the
            // page size.
            Func<object> pageSize = () => ((ViewResult)controller.Index(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null)).ViewData["PageSize"];
            Assert.Equal(10, pageSize());
            // The session holds the size as text, and the view is expected to get back the int 25.
            // While the key is absent, the size is 10.
            controller.Session["GridPageSize"] = "25";
            Assert.Equal(25, pageSize());
        }

        [Fact]
        public void StockGridHoldsTheSampleLots()
        {
            // On a server whose culture writes dates day first, too.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Switches the thread culture while the grid is built, so that dates are read day
            // first. The finally restores the culture even when binding throws, and the lot must
            // still show 27 January 2011.
            CultureInfo.CurrentCulture = new CultureInfo("nl-NL");
            GridModel grid;
            try { grid = (GridModel)((ViewResult)new VoorraadController()._AjaxVoorraadDataBinding()).Model; }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.Equal(2300, grid.Total);
            // ElementAt(5) is the sixth lot in grid order, and the assertion expects its ids to be
            // 5.
            ActueleVoorraadViewModel lot = grid.Data.Cast<ActueleVoorraadViewModel>().ElementAt(5);
            Assert.Equal(new object[] { 5, 5, 5, 5, "Description", "GE", "EX", "70", 3.2m, "NL", new DateTime(2011, 1, 27), 0.3, "1000", 70m },
                new object[] { lot.artikelID, lot.LstregID, lot.AanregID, lot.VoorraadStelen, lot.Omschrijving, lot.Kleurcode, lot.S01, lot.S02, lot.SteelPrijs, lot.LandHerkomst, lot.Leverdatum, lot.VolumeM3PerEenheid, lot.WarengroepNummer, lot.Lengte });
        }

        [Fact]
        public void LengtesAreSixtySeventyEighty()
        {
            JsonResult json = (JsonResult)new VoorraadController()._Lengtes();
            Assert.Equal(JsonRequestBehavior.AllowGet, json.JsonRequestBehavior);
            // Each item is checked as Text:Value, which fixes both the shown lengths and their
            // values 1 to 3.
            Assert.Equal(new[] { "60:1", "70:2", "80:3" }, ((IEnumerable<SelectListItem>)json.Data).Select(i => i.Text + ":" + i.Value));
        }

        [Fact]
        public void UpdateGridIsEmpty()
        {
            Assert.Equal(0, ((GridModel)((ViewResult)new VoorraadController()._UpdateGrid()).Model).Total);
        }
    }
}
