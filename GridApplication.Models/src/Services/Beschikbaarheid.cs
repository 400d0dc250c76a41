using System.Data;
using System.Linq;
using GridApplication.Data;

namespace GridApplication.Services
{
    /// <summary>
    /// Filters stock by what a webshop may sell. A stock row stays when some availability row has
    /// the same value, compared as text, in every column that both tables have.
    /// </summary>
    public class Beschikbaarheid
    {
        /// <summary>
        /// Filters the stock by the webshop's product groups and qualities.
        /// </summary>
        public DataSet BeschikbaarheidKenmerken(DataSet voorraad, int webshopId)
        {
            return Filter(voorraad, BeschikbaarheidRepository.getBeschikbaarheidGH(webshopId));
        }

        /// <summary>
        /// Filters the stock by the webshop's origins and delivery dates.
        /// </summary>
        public DataSet BeschikbaarheidLocatieTijd(DataSet voorraad, int webshopId)
        {
            return Filter(voorraad, BeschikbaarheidRepository.getBeschikbaarheidGH_LocTijd(webshopId));
        }

        /// <summary>
        /// Availability with no table (the repository failed) leaves the stock unchanged; a table
        /// with no rows leaves no stock.
        /// </summary>
        private static DataSet Filter(DataSet voorraad, DataSet beschikbaarheid)
        {
            if (beschikbaarheid.Tables.Count == 0)
            {
                return voorraad;
            }

            DataTable stock = voorraad.Tables[0];
            DataTable available = beschikbaarheid.Tables[0];
            DataColumn[] shared = available.Columns.Cast<DataColumn>().Where(c => stock.Columns.Contains(c.ColumnName)).ToArray();
            DataTable result = stock.Clone();
            foreach (DataRow row in stock.Rows)
            {
                if (available.Rows.Cast<DataRow>().Any(a => shared.All(c => row[c.ColumnName].ToString() == a[c].ToString())))
                {
                    result.ImportRow(row);
                }
            }

            DataSet ds = new DataSet();
            ds.Tables.Add(result);
            return ds;
        }
    }
}
