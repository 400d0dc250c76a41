/*
 * Reads availability and webshop data by calling one stored procedure per method, each passing the
 * webshop id as @Webshop_ID, and returns the rows as a DataSet. Every method opens its own
 * connection and disposes it before returning, so the methods share no state and can be called in
 * any order.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace GridApplication.Data
{
    public class BeschikbaarheidRepository
    {
        /// <summary>
        /// Builds a new, unopened connection from the SQLConnectionString config entry; if that
        /// entry is absent, ToString on null throws, and the callers' catch blocks absorb it.
        /// </summary>
        private static SqlConnection GetConnection()
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings["SQLConnectionString"].ToString());
        }

        public static DataSet getBeschikbaarheidGH(int WebshopID)
        {
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection sqlConnection = GetConnection())
                {
                    sqlConnection.Open();
                    SqlCommand command = new SqlCommand("getBeschikbaarheidGH", sqlConnection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add("@Webshop_ID", SqlDbType.Int).Value = WebshopID;

                    SqlDataAdapter da = new SqlDataAdapter(command);
                    // Fill names the first result set BeschikbaarheidGH; any further result sets
                    // from the procedure would become BeschikbaarheidGH1, BeschikbaarheidGH2 and
                    // so on.
                    da.Fill(ds, "BeschikbaarheidGH");
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }


            // Exceptions from the config lookup, Open or the procedure are all swallowed above, so
            // a failure yields an empty or partly filled DataSet rather than an error.
            return ds;
        }

        public static DataSet getWebshopProperties(int WebshopID)
        {
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection sqlConnection = GetConnection())
                {
                    sqlConnection.Open();
                    SqlCommand command = new SqlCommand("getWebshopProperties", sqlConnection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add("@Webshop_ID", SqlDbType.Int).Value = WebshopID;
                
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    // Callers find the rows through ds.Tables["WebshopProperties"], which is null
                    // when the call failed before Fill created the table.
                    da.Fill(ds, "WebshopProperties");
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }


            return ds;
        }

        public static DataSet getBeschikbaarheidGH_LocTijd(int webshopId)
        {
            DataSet ds = new DataSet();
            try
            {
                using (SqlConnection sqlConnection = GetConnection())
                {
                    sqlConnection.Open();
                    SqlCommand command = new SqlCommand("getBeschikbaarheidGH_LocTijd", sqlConnection);
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add("@Webshop_ID", SqlDbType.Int).Value = webshopId;

                    SqlDataAdapter da = new SqlDataAdapter(command);
                    da.Fill(ds, "BeschikbaarheidGH_LocTijd");
                }
            }
            catch (ArgumentException)
            {
            }
            catch (Exception)
            {
            }


            return ds;
        }

    }
}
