// Stand-in for the maker's library Taltemex.Evlero.Services, which cannot be had: only the one
// method that GelijkePartijenModel calls, written from that caller.
using System.Data;
using System.Linq;

namespace Taltemex.Evlero.Services
{
    public static class ProductsServices
    {
        private static readonly string[] Equal = { "Omschrijving", "Kleurcode", "S01", "S02", "S03" };

        /// <summary>
        /// The lots of the stock (its first table) equal to the lot with the given LstregID, that
        /// lot included, with the columns of the equal-lots result set. No such lot: no rows.
        /// </summary>
        public static DataSet GetGelijkePartijen(DataSet voorraad, int lstregId)
        {
            DataTable stock = voorraad.Tables[0];
            DataTable result = new DataTable();
            foreach (string column in new[] { "Lstreg_ID", "VoorraadEenheden", "S01", "S02", "S03", "S04", "MPS", "ArtikelOmschrijving", "LandHerkomstKode", "Info" })
            {
                result.Columns.Add(column);
            }

            DataRow lot = stock.Rows.Cast<DataRow>().FirstOrDefault(r => r["LstregID"].ToString() == lstregId.ToString());
            if (lot != null)
            {
                foreach (DataRow r in stock.Rows)
                {
                    if (Equal.All(c => r[c].ToString() == lot[c].ToString()))
                    {
                        result.Rows.Add(r["LstregID"], r["VoorraadEenheden"], r["S01"], r["S02"], r["S03"], r["S04"], r["MPS"], r["Omschrijving"], r["LandHerkomst"], r["S04"]);
                    }
                }
            }

            DataSet ds = new DataSet();
            ds.Tables.Add(result);
            return ds;
        }
    }
}
