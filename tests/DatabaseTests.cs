/*
 * Integration tests for the repositories, the availability filter and the controllers that read
 * the database. They run against the TdsServer that the static constructor starts. They check that
 * each repository returns only the given webshop's rows and gives its connections back to the
 * pool. They check that a failing query or an unreachable server yields a DataSet with no tables.
 * They also check which lots Beschikbaarheid drops, and how the assortment and equal lots reach
 * the grids.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using GridApplication.Controllers;
using GridApplication.Data;
using GridApplication.Models;
using GridApplication.Models.ViewModels;
using GridApplication.Services;
using SqlServer;
using Telerik.Web.Mvc;
using Xunit;

namespace GridApplication.Tests
{
    /// <summary>
    /// Runs against the SQL Server stand-in on the port of App.config, loaded with the schema and
    /// the tests' own rows (webshop 2; webshop 3 has none).
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// The user id sent with every repository call. ErrorsGiveADataSetWithNoTables passes a
        /// non-GUID instead, to make the query fail.
        /// </summary>
        private const string User = "0F8FAD5B-D9CB-469F-A165-70867728950E";

        /// <summary>
        /// Starts the server before the first test of the class runs. Its accept thread is a
        /// background thread, so it ends with the test process. The port 14331 has to match the
        /// connection string.
        /// </summary>
        static DatabaseTests()
        {
            TdsServer.Start(14331, new[] { "GridApplication.sql", "Data.sql" }.Select(f => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f)));
        }

        /// <summary>
        /// Looks the table up by name, so a table under another name fails the test with a null
        /// reference rather than a wrong count.
        /// </summary>
        private static DataRowCollection Rows(DataSet ds, string table)
        {
            return ds.Tables[table].Rows;
        }

        [Fact]
        public void RepositoriesReturnTheRowsOfOneWebshopOnly()
        {
            // Each repository is called for webshop 2, which has rows, and for webshop 3, which
            // has none. The date comes back as month-first text.
            Assert.Equal(new object[] { 1, "EX" }, Rows(BeschikbaarheidRepository.getBeschikbaarheidGH(2), "BeschikbaarheidGH")[0].ItemArray);
            Assert.Empty(Rows(BeschikbaarheidRepository.getBeschikbaarheidGH(3), "BeschikbaarheidGH"));
            Assert.Equal(new object[] { 2, "01/27/2011" }, Rows(BeschikbaarheidRepository.getBeschikbaarheidGH_LocTijd(2), "BeschikbaarheidGH_LocTijd")[0].ItemArray);
            Assert.Empty(Rows(BeschikbaarheidRepository.getBeschikbaarheidGH_LocTijd(3), "BeschikbaarheidGH_LocTijd"));
            Assert.Equal("Test", Rows(BeschikbaarheidRepository.getWebshopProperties(2), "WebshopProperties")[0]["Naam"]);
            Assert.Empty(Rows(BeschikbaarheidRepository.getWebshopProperties(3), "WebshopProperties"));
            Assert.Equal(7, Rows(VoorraadRepository.getActueelAssortiment(User, "2"), "Assortiment")[0]["artikelID"]);
            Assert.Empty(Rows(VoorraadRepository.getActueelAssortiment(User, "3"), "Assortiment"));
        }

        /// <summary>
        /// Leaked connections would use up the pool, and a later call would then fail after waiting
        /// for a connection instead of returning its table.
        /// </summary>
        [Fact]
        public void RepositoriesCloseTheirOwnConnections()
        {
            // Two requests at a time, one round more than the pool's 100 connections.
            Parallel.For(0, 101, new ParallelOptions { MaxDegreeOfParallelism = 2 }, i => Assert.Equal(new[] { 1, 1, 1, 1 }, new[]
            {
                BeschikbaarheidRepository.getBeschikbaarheidGH(2).Tables.Count,
                BeschikbaarheidRepository.getBeschikbaarheidGH_LocTijd(2).Tables.Count,
                BeschikbaarheidRepository.getWebshopProperties(2).Tables.Count,
                VoorraadRepository.getActueelAssortiment(User, "2").Tables.Count
            }));
        }

        [Fact]
        public void ErrorsGiveADataSetWithNoTables()
        {
            // A user id that is not a GUID makes the query fail. The repository is expected to
            // give an empty DataSet rather than throw.
            Assert.Empty(VoorraadRepository.getActueelAssortiment("not a guid", "2").Tables);

            // A second AppDomain reads NoServer.config instead of App.config, and the test expects
            // every connection made under those settings to fail.
            AppDomain domain = AppDomain.CreateDomain("NoServer", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NoServer.config")
            });
            // The delegate runs inside that domain, so its results come back through SetData and
            // GetData rather than through a captured variable.
            domain.DoCallBack(() => AppDomain.CurrentDomain.SetData("tables", new[]
            {
                BeschikbaarheidRepository.getBeschikbaarheidGH(2).Tables.Count,
                BeschikbaarheidRepository.getBeschikbaarheidGH_LocTijd(2).Tables.Count,
                BeschikbaarheidRepository.getWebshopProperties(2).Tables.Count,
                VoorraadRepository.getActueelAssortiment(User, "2").Tables.Count,
                new Beschikbaarheid().BeschikbaarheidKenmerken(VoorraadRepository.getActueleVoorraad(User, "2"), 3).Tables[0].Rows.Count
            }));
            // With the availability query failing, Filter returns the stock it was given, so all
            // 2300 lots remain even for webshop 3. Normally webshop 3 would leave none.
            Assert.Equal(new[] { 0, 0, 0, 0, 2300 }, domain.GetData("tables"));
        }

        [Fact]
        public void BeschikbaarheidKeepsTheLotsTheWebshopMaySell()
        {
            DataSet stock = VoorraadRepository.getActueleVoorraad(User, "2");
            // Row 1 gets an S01 value that no availability row of webshop 2 is expected to have.
            // Only that lot (LstregID 1) then drops from the Kenmerken result: 2300 − 1 = 2299.
            stock.Tables[0].Rows[1]["S01"] = "A2";
            // Likewise, a LandId of 9 is expected to match no location row, so LstregID 2 drops
            // from the LocatieTijd result only.
            stock.Tables[0].Rows[2]["LandId"] = 9;
            Beschikbaarheid beschikbaarheid = new Beschikbaarheid();

            DataTable kenmerken = beschikbaarheid.BeschikbaarheidKenmerken(stock, 2).Tables[0];
            Assert.Equal(2299, kenmerken.Rows.Count);
            Assert.Empty(kenmerken.Select("LstregID = '1'"));
            DataTable locatieTijd = beschikbaarheid.BeschikbaarheidLocatieTijd(stock, 2).Tables[0];
            Assert.Equal(2299, locatieTijd.Rows.Count);
            Assert.Empty(locatieTijd.Select("LstregID = '2'"));
            // Webshop 3 gives a table with no rows. A stock row stays only when some availability
            // row matches it, so nothing remains.
            Assert.Empty(beschikbaarheid.BeschikbaarheidKenmerken(stock, 3).Tables[0].Rows);
        }

        [Fact]
        public void StockIsMarkedAndLimitedByTheUsersAssortment()
        {
            GridModel grid = (GridModel)((ViewResult)new VoorraadController()._AjaxVoorraadDataBinding()).Model;
            // Only articles 0 and 1 are expected to be marked as in the user's assortment. The
            // call with true is expected to return article 7 alone.
            Assert.Equal(new[] { 0, 1 }, grid.Data.Cast<ActueleVoorraadViewModel>().Where(l => l.Assortiment).Select(l => l.artikelID));
            Assert.Equal(new[] { 7 }, new ActueleVoorraadViewModel().getActueleVoorraad(User, "2", true).Select(l => l.artikelID));
        }

        [Fact]
        public void GelijkePartijenAreTheLotsEqualToTheGivenLot()
        {
            // The sample data is expected to make every lot equal to lot 5, so the grid holds all
            // 2300 lots.
            GridModel grid = (GridModel)((ViewResult)new VoorraadController()._AjaxGelijkePartijenDataBinding(5)).Model;
            Assert.Equal(2300, grid.Total);
            GelijkePartijenModel lot = grid.Data.Cast<GelijkePartijenModel>().Single(p => p.LstregID == 5);
            Assert.Equal(new object[] { 1, "EX", "70", "S03", "Info", "MPS", "Description", "NL", "Info" },
                new object[] { lot.VoorraadEenheden, lot.S01, lot.S02, lot.S03, lot.S04, lot.MPS, lot.Omschrijving, lot.LandHerkomst, lot.ProductInfo });
            // No lot in the sample data is expected to have LstregID 2300, so its group is empty.
            Assert.Equal(0, ((GridModel)((ViewResult)new VoorraadController()._AjaxGelijkePartijenDataBinding(2300)).Model).Total);
        }
    }
}
