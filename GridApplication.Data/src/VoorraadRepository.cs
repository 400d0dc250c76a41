/*
 * Supplies stock and assortment data as DataSets. One method builds its table entirely in memory,
 * with 2300 generated rows, and makes no database call. The other calls the getAssortiment stored
 * procedure on a fresh connection from the config. Both catch and drop every exception, so each
 * returns a DataSet even when something fails.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace GridApplication.Data
{
    public class VoorraadRepository
    {
        private static SqlConnection GetConnection()
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings["SQLConnectionString"].ToString());
        }

        public static DataSet getActueleVoorraad(string userId, string webshopId)
        {
            DataSet assortimentDS = new DataSet();
            DataTable tbl = new DataTable();
            int x = 0;

            try
            {

            // These columns are added without a type, so each one is a string column, and the
            // numbers assigned below are stored in their string form.
            tbl.Columns.Add("artikelID");
            tbl.Columns.Add("LstregID");
            tbl.Columns.Add("Aanreg_ID");
            tbl.Columns.Add("Omschrijving");
            tbl.Columns.Add("VoorraadStelen");
            tbl.Columns.Add("Kleurcode");
            tbl.Columns.Add("S01");
            tbl.Columns.Add("S02");
            tbl.Columns.Add("S03");
            tbl.Columns.Add("S04");
            tbl.Columns.Add("SteelPrijs");
            tbl.Columns.Add("LandHerkomst");
            tbl.Columns.Add("Artikelgroep");
            tbl.Columns.Add("Leverdatum");
            tbl.Columns.Add("AantalRegels");
            tbl.Columns.Add("VoorraadEenheden");
            tbl.Columns.Add("StelenPerEenheid");
            tbl.Columns.Add("WarengroepId");
            tbl.Columns.Add("VolumeM3PerEenheid");
            tbl.Columns.Add("LandId");
            tbl.Columns.Add("WarenGroepOmschrijving");
            tbl.Columns.Add("MPS");
            tbl.Columns.Add("WarengroepNummer");
            tbl.Columns.Add("KleurId");
            tbl.Columns.Add("Lengte");

                // Each pass sets artikelID, LstregID, Aanreg_ID and VoorraadStelen to x, so the
                // ids run from 0 to 2299 and are unique per row. Every other column gets the same
                // constant in all rows.
                for (x = 0; x < 2300; x++)
                {
                    DataRow datarow = tbl.NewRow();
                    datarow["artikelID"] = x;
                    datarow["LstregID"] = x;
                    datarow["Aanreg_ID"] = x;
                    datarow["Omschrijving"] = "Description";
                    datarow["VoorraadStelen"] = x;
                    datarow["Kleurcode"] = "GE";
                    datarow["S01"] = "EX";
                    datarow["S02"] = "70";
                    datarow["S03"] = "S03";
                    datarow["S04"] = "Info";
                    datarow["SteelPrijs"] = 3.2;
                    datarow["LandHerkomst"] = "NL";
                    datarow["Artikelgroep"] = "Article";
                    // Because the column is a string column, this value stays as the literal
                    // month/day/year text and is not parsed as a date.
                    datarow["Leverdatum"] = "01/27/2011";
                    datarow["AantalRegels"] = 1;
                    datarow["VoorraadEenheden"] = 1;
                    datarow["StelenPerEenheid"] = 1;
                    datarow["MPS"] = "MPS";
                    datarow["VolumeM3PerEenheid"] = 0.3;
                    datarow["LandId"] = 2;
                    datarow["WarengroepId"] = 1;
                    datarow["WarenGroepOmschrijving"] = "Description";
                    datarow["WarengroepNummer"] = 1000;
                    datarow["KleurId"] = 0;
                    datarow["Lengte"] = 70;
                    tbl.Rows.Add(datarow);
                }

            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }

            // The add sits outside the try, so the DataSet holds this one table, created with no
            // name, even if filling it stopped part way.
            assortimentDS.Tables.Add(tbl);
            
            return assortimentDS;
        }

        public static DataSet getActueelAssortiment(string userId, string webshopId)
        {
            DataSet assortimentDS = new DataSet();
            
            try
            {

                using (SqlConnection sqlConnection = GetConnection())
                {
                    sqlConnection.Open();
                    SqlCommand command = new SqlCommand("getAssortiment", sqlConnection);
                    command.CommandType = CommandType.StoredProcedure;
                    // The Guid constructor throws FormatException for a malformed userId and
                    // ArgumentNullException for null. Both exceptions are caught below, and the
                    // method returns an empty DataSet.
                    command.Parameters.Add("@User_ID", SqlDbType.UniqueIdentifier).Value = new Guid(userId);
                    // Convert.ToInt32 returns 0 for a null webshopId, so the procedure then runs
                    // with Webshop_ID 0. Non-numeric text throws FormatException instead.
                    command.Parameters.Add("@Webshop_ID", SqlDbType.Int).Value = Convert.ToInt32(webshopId);

                    SqlDataAdapter da = new SqlDataAdapter(command);
                    da.Fill(assortimentDS, "Assortiment");
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }


            return assortimentDS;
        }

    }
}
