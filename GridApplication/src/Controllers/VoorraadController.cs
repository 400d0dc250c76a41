/*
 * Serves a stock page whose Telerik grids get their rows from Ajax actions. Index only sets the
 * grid page size, taken from the session or defaulting to 10. Other actions return GridModel data
 * for the stock rows and for the rows tied to one record id. _Lengtes returns a fixed JSON list of
 * length options, and _UpdateGrid returns an empty grid.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.Configuration;
using GridApplication.Models.ViewModels;
using GridApplication.Models;
using System.Security.Principal;

using System.Web.Mvc;
using Telerik.Web.Mvc;

namespace GridApplication.Controllers
{    
    public class VoorraadController : Controller
    {
        // GET: /Voorraad/
        public VoorraadController()
        {
        }

        public ActionResult Index(
            string Warengroep, 
            string Zoekinputtekst,
            string Assortiment,
            string Leverdatum,
            string Kurzelinputtekst,
            string Kwaliteitinputtekst,
            string Kleur,
            string Land,
            string K4inputtekst,
            string Labelinputtekst,
            string Infoinputtekst,
            string LengteVan,
            string LengteTot,
            string PrijsVan,
            string PrijsTot
            )
        {

            // PageSize is placed in ViewData only when the model state is valid; otherwise the
            // same view renders without it.
            if (ModelState.IsValid)
            {
                Int32 pageSize = 10;
                if (Session["GridPageSize"] != null)
                {
                    // A value stored in the session overrides the default, so a stored 25 gives 25
                    // rows per page; Convert.ToInt32 throws if the stored value is not numeric.
                    pageSize = Convert.ToInt32(Session["GridPageSize"]);
                }
                
               
                ViewData["PageSize"] = pageSize;

                return View();
            }
            else
            {
                return View();
            }
        }

        public ActionResult AjaxVoorraadDataBinding()
        {
            return View();
        }

        [GridAction]
        public ActionResult _AjaxVoorraadDataBinding()
        {
            bool BuyerVoorraad = false;
            ActueleVoorraadViewModel viewModel = new ActueleVoorraadViewModel();

            IEnumerable<ActueleVoorraadViewModel> _voorraad = new List<ActueleVoorraadViewModel>();
            // The stock query runs for this fixed user id and webshop id, with the buyer-stock
            // flag set to false.
            string userId = "E86BBADA-3F54-4B80-80A6-F8FB3A53081D";
            string webshopId = "1";
            // If the query throws, the exception is discarded and the grid receives the empty list
            // created above.
            try
            {
                _voorraad = viewModel.getActueleVoorraad(userId, webshopId, BuyerVoorraad);
            }
            catch (Exception)
            {               
            }
   
            return View(new GridModel(_voorraad) );
        }

        [GridAction]
        public ActionResult _UpdateGrid()
        {
            IEnumerable<GelijkePartijenModel> _gelijkePartijen = new List<GelijkePartijenModel>();
            // Always returns an empty grid of GelijkePartijenModel rows.
            return View(new GridModel(_gelijkePartijen));
        }

        public ActionResult _Lengtes()
        {
            List<System.Web.Mvc.SelectListItem> _selectionList = new List<System.Web.Mvc.SelectListItem>();
            // Each item shows a length as its text and carries a sequence number as its value, so
            // choosing 70 posts 2.
            _selectionList.Add(new System.Web.Mvc.SelectListItem { Text = "60", Value = "1" });
            _selectionList.Add(new System.Web.Mvc.SelectListItem { Text = "70", Value = "2" });
            _selectionList.Add(new System.Web.Mvc.SelectListItem { Text = "80", Value = "3" });
            

            ViewData.Model = _selectionList;

            JsonResult jsonResult = new JsonResult();
            // JsonResult refuses GET requests unless this is set.
            jsonResult.JsonRequestBehavior = JsonRequestBehavior.AllowGet;
            jsonResult.Data = ViewData.Model;
            return jsonResult;
        }



        [GridAction]
        public ActionResult _AjaxGelijkePartijenDataBinding(int LstregID)
        {
            GelijkePartijenModel model = new GelijkePartijenModel();
            string userId = "E86BBADA-3F54-4B80-80A6-F8FB3A53081D";
            int webshopId = 1;
            // Fetches the rows for record LstregID for the fixed user and webshop 1; unlike the
            // stock action, exceptions are not caught here.
            IEnumerable<GelijkePartijenModel> _gelijkePartijen = model.GetGelijkePartijen2(LstregID, userId, webshopId);
            return View(new GridModel(_gelijkePartijen));
        }



    }
}
