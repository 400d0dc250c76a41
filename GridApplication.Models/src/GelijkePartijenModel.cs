/*
 * Builds a list of lots similar to a given list row. GetGelijkePartijen2 reads the user's current
 * stock for a webshop and passes it through two Beschikbaarheid steps, each given the webshop id.
 * It then hands the result, together with the row id, to ProductsServices.GetGelijkePartijen. Each
 * row of the first table that call returns is copied into a new model by FillgelijkePartijenModel.
 * The DisplayName attributes give the captions that grids bound to these properties can show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Taltemex.Evlero.Services;
using GridApplication.Data;
using GridApplication.Services;

namespace GridApplication.Models
{
    /// <summary>
    /// One row of the similar-lots grid; the same type also produces those rows, so an empty
    /// instance is enough to call GetGelijkePartijen2.
    /// </summary>
    public class GelijkePartijenModel
    {
        private int _lstregId;
        private int _voorraadEenheden;
        private string _s02;
        private int _stelenPerEenheid;
        private string _s01;
        private string _s03;
        private string _s04;
        private string _mps;
        private string _omschrijving;
        private string _landHerkomst;
        private string _productInfo;

        public int LstregID
        {
            get { return this._lstregId; }
            set { this._lstregId = value; }
        }

        [DisplayName("Stock(units)")]
        public int VoorraadEenheden
        {
            get { return this._voorraadEenheden; }
            set { this._voorraadEenheden = value; }
        }

        [DisplayName("Len")]
        public string S02
        {
            get { return this._s02; }
            set { this._s02 = value; }
        }

        [DisplayName("Stem per unit")]
        public int StelenPerEenheid
        {
            get { return this._stelenPerEenheid; }
            set { this._stelenPerEenheid = value; }
        }

        [DisplayName("Kwl")]
        public string S01
        {
            get { return this._s01; }
            set { this._s01 = value; }
        }

        [DisplayName("D/S")]
        public string S03
        {
            get { return this._s03; }
            set { this._s03 = value; }
        }

        public string S04
        {
            get { return this._s04; }
            set { this._s04 = value; }
        }

        public string MPS
        {
            get { return this._mps; }
            set { this._mps = value; }
        }

        [DisplayName("Description")]
        public string Omschrijving
        {
            get { return this._omschrijving; }
            set { this._omschrijving = value; }
        }

        [DisplayName("Country")]
        public string LandHerkomst
        {
            get { return this._landHerkomst; }
            set { this._landHerkomst = value; }
        }

        [DisplayName("Info")]
        public string ProductInfo
        {
            get { return this._productInfo; }
            set { this._productInfo = value; }
        }

        /// <summary>
        /// gets the equal parties for the scenario gridviews
        /// </summary>
        /// <param name="LstregID">LstregID</param>
        /// <param name="UserID">currentUserID</param>
        /// <param name="WebshopID">currentWebshop</param>
        /// <returns>the model filled with the requested data</returns>
        public IEnumerable<GelijkePartijenModel> GetGelijkePartijen2(int LstregID, string UserID, int WebshopID)
        {
            // The nested calls run inside out: stock is read first, BeschikbaarheidKenmerken gets
            // that stock, and BeschikbaarheidLocatieTijd gets the output of
            // BeschikbaarheidKenmerken, so the nesting fixes their order; LstregID only enters at
            // the last call.
            Beschikbaarheid beschikbaarheidservices = new Beschikbaarheid();
            List<GelijkePartijenModel> gpm = new List<GelijkePartijenModel>();
            DataSet ds = ProductsServices.GetGelijkePartijen(beschikbaarheidservices.BeschikbaarheidLocatieTijd(beschikbaarheidservices.BeschikbaarheidKenmerken(VoorraadRepository.getActueleVoorraad(UserID, WebshopID.ToString()), WebshopID), WebshopID), LstregID);
            // Only the first table is read, so the returned DataSet must hold at least one table;
            // an empty table gives an empty list, not null.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Each row gets its own new instance; the instance this method runs on is never
                // filled or returned.
                GelijkePartijenModel gpmTemp = new GelijkePartijenModel();
                FillgelijkePartijenModel(gpmTemp, row);
                gpm.Add(gpmTemp);
            }
            return gpm;
        }

        /// <summary>
        /// fill the fields of the viewmodel
        /// </summary>
        /// <param name="gpm">gelijkePartijenModel</param>
        /// <param name="row">datarow with data</param>
        private void FillgelijkePartijenModel(GelijkePartijenModel gpm, DataRow row)
        {
            // Convert.ToInt32 throws on DBNull, so VoorraadEenheden must hold a value in every
            // row; the text columns read with ToString turn DBNull into an empty string instead of
            // failing.
            gpm.VoorraadEenheden = Convert.ToInt32(row["VoorraadEenheden"]);
            gpm.S01 = row["S01"].ToString();
            gpm.S02 = row["S02"].ToString();
            gpm.S03 = row["S03"].ToString();
            gpm.S04 = row["S04"].ToString();
            gpm.MPS = row["MPS"].ToString();
            gpm.Omschrijving = row["ArtikelOmschrijving"].ToString();
            gpm.LandHerkomst = row["LandHerkomstKode"].ToString();
            gpm.ProductInfo = row["Info"].ToString();
            // A null Lstreg_ID becomes 0, so 0 stands for both a null and a stored 0; this query
            // names the column Lstreg_ID, while the stock query in ActueleVoorraadViewModel uses
            // LstregID.
            if (row["Lstreg_ID"] != DBNull.Value)
            {
                gpm.LstregID = Convert.ToInt32(row["Lstreg_ID"]);
            }
            else
            {
                gpm.LstregID = 0;
            }
        }
    }
}
