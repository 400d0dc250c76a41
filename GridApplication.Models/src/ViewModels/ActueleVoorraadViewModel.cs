/*
 * Turns a user's current stock in a webshop into one view model per lot and marks which lots
 * belong to the user's assortment. getActueleVoorraad reads two datasets through
 * VoorraadRepository: the stock lots, and the assortment articles, whose artikelID values it first
 * gathers into a set. Each stock row is copied by FillVoorraadModels and checked against that set.
 * When assortimentOk is true, a row is dropped unless its article is in the set. The fill must
 * come before the check, because the check reads the artikelID that the fill sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Data;
using GridApplication.Data;

namespace GridApplication.Models.ViewModels
{
    public class ActueleVoorraadViewModel
    {
        // Own encapsulations
        private int _artikelId;
        private int _lstregId;
        private int _aanregId;
        private double _volumeM3PerEenheid;
        private string _MPS;
        private int _voorraadEenheden;
        private int _stelenPerEenheid;
        private string _omschrijving;
        private int _voorraadStelen;
        private string _kleurCode;
        private string _S01;
        private string _S02;
        private string _S03;
        private string _S04;
        private decimal _steelPrijs;
        private string _landHerkomst;
        private string _warengroep;
        private string _artikelgroep;
        private int _besteldAantal;
        private string _koop;
        private string _bestel;
        private string _productInfo;
        private DateTime _leverdatum;
        /// <summary>
        /// Not read from the stock row; getActueleVoorraad sets it after the fill, from the
        /// assortment set.
        /// </summary>
        private bool _assortiment;
        private int _aantalRegels;
        private int _landId;
        private int _warengroepId;
        private string _warengroepOmschrijving;
        private string _warengroepNummer;
        private int _kleurId;
        private decimal _lengte;

        // Own accessors and mutators
        public int artikelID
        {
            get { return this._artikelId; }
            set { this._artikelId = value; }
        }

        public int LstregID
        {
            get { return this._lstregId; }
            set { this._lstregId = value; }
        }

        public int AanregID
        {
            get { return this._aanregId; }
            set { this._aanregId = value; }
        }

        [DisplayName("Volume")]
        public double VolumeM3PerEenheid
        {
            get { return this._volumeM3PerEenheid; }
            set { this._volumeM3PerEenheid = value; }
        }

        public string MPS
        {
            get { return this._MPS; }
            set { this._MPS = value; }
        }

        [DisplayName("Stock(units)")]
        public int VoorraadEenheden
        {
            get
            {
                return this._voorraadEenheden;
            }
            set
            {
                this._voorraadEenheden = value;
            }
        }

        [DisplayName("Stem per unit")]
        public int StelenPerEenheid
        {
            get { return this._stelenPerEenheid; }
            set { this._stelenPerEenheid = value; }
        }

        [DisplayName("Description")]
        public string Omschrijving
        {
            get { return this._omschrijving; }
            set { this._omschrijving = value; }
        }

        [DisplayName("Amount(stem)")]
        public int VoorraadStelen
        {
            get { return this._voorraadStelen; }
            set { this._voorraadStelen = value; }
        }

        [DisplayName("Color code")]
        public string Kleurcode
        {
            get { return this._kleurCode; }
            set { this._kleurCode = value; }
        }

        [DisplayName("Kwl")]
        public string S01
        {
            get { return this._S01; }
            set { this._S01 = value; }
        }

        [DisplayName("Len")]
        public string S02
        {
            get { return this._S02; }
            set { this._S02 = value; }
        }

        [DisplayName("D/S")]
        public string S03
        {
            get { return this._S03; }
            set { this._S03 = value; }
        }

        public string S04
        {
            get { return this._S04; }
            set { this._S04 = value; }
        }

        [DisplayName("Stem price")]
        public decimal SteelPrijs
        {
            get { return this._steelPrijs; }
            set { this._steelPrijs = value; }
        }

        [DisplayName("Country")]
        public string LandHerkomst
        {
            get { return this._landHerkomst; }
            set { this._landHerkomst = value; }
        }

        public string Warengroep
        {
            get { return this._warengroep; }
            set { this._warengroep = value; }
        }

        public string Artikelgroep
        {
            get { return this._artikelgroep; }
            set { this._artikelgroep = value; }
        }

        [DisplayName("Order qty")]
        public int BesteldAantal
        {
            get { return this._besteldAantal; }
            set { this._besteldAantal = value; }
        }

        [DisplayName("Buy")]
        public string Koop
        {
            get { return this._koop; }
            set { this._koop = value; }
        }

        [DisplayName("Order")]
        public string Bestel
        {
            get { return this._bestel; }
            set { this._bestel = value; }
        }

        [DisplayName("Info")]
        public string ProductInfo
        {
            get { return this._productInfo; }
            set { this._productInfo = value; }
        }

        [DisplayName("Date")]
        public DateTime Leverdatum
        {
            get { return this._leverdatum; }
            set { this._leverdatum = value; }
        }

        [DisplayName("Assortment")]
        public bool Assortiment
        {
            get { return this._assortiment; }
            set { this._assortiment = value; }
        }

        [DisplayName("Nr. parties")]
        public int AantalRegels
        {
            get { return this._aantalRegels; }
            set { this._aantalRegels = value; }
        }

        // Additional fields we need
        public int LandId
        {
            get { return _landId; }
            set { this._landId = value; }
        }

        public int WarengroepId
        {
            get { return _warengroepId; }
            set { this._warengroepId = value; }
        }

        public string WarenGroepOmschrijving
        {
            get { return _warengroepOmschrijving; }
            set { this._warengroepOmschrijving = value; }
        }

        public string WarengroepNummer
        {
            get { return _warengroepNummer; }
            set { this._warengroepNummer = value; }
        }

        public int KleurId
        {
            get { return _kleurId; }
            set { this._kleurId = value; }
        }

        public decimal Lengte
        {
            get { return _lengte; }
            set { this._lengte = value; }
        }

        /// <summary>
        /// fill the actuele voorraad viewmodel
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="webshopId">webshopId</param>
        /// <param name="assortimentOk">assortment is checked</param>
        /// <returns></returns>
        public IEnumerable<ActueleVoorraadViewModel> getActueleVoorraad(string userId, string webshopId, bool assortimentOk)
        {
            DataSet ds = VoorraadRepository.getActueleVoorraad(userId, webshopId);
            // The articles of the user's assortment; none when it cannot be read.
            HashSet<int> assortiment = new HashSet<int>();
            // Every table of the assortment dataset is scanned, while the stock uses only its
            // first table; the HashSet keeps an article listed twice only once, and a DBNull
            // artikelID makes Convert.ToInt32 throw.
            foreach (DataTable table in VoorraadRepository.getActueelAssortiment(userId, webshopId).Tables)
                foreach (DataRow article in table.Rows)
                    assortiment.Add(Convert.ToInt32(article["artikelID"]));
            // Lots are added in the order of the stock rows, so the list keeps the order the
            // repository returned.
            List<ActueleVoorraadViewModel> avvm = new List<ActueleVoorraadViewModel>();

            // The stock dataset must hold at least one table; an empty first table gives an empty
            // list.
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // A fresh model per row; the instance the method is called on stays untouched.
                ActueleVoorraadViewModel avmtemp = new ActueleVoorraadViewModel();
                FillVoorraadModels(avmtemp, row);
                // A lot is in the assortment when the user's assortment holds its article; with
                // assortimentOk only those lots are listed.
                avmtemp.Assortiment = assortiment.Contains(avmtemp.artikelID);
                // Example: with assortment {5, 9} and stock rows for articles 5 and 7,
                // assortimentOk true returns only the lot of article 5; false returns both, with
                // the lot of article 7 marked Assortiment false.
                if (assortimentOk && !avmtemp.Assortiment)
                    continue;
                avvm.Add(avmtemp);
            }
            return avvm;
        }

        /// <summary>
        /// fill the fields of the actuele voorraad
        /// </summary>
        /// <param name="avvm"></param>
        /// <param name="row"></param>
        private void FillVoorraadModels(ActueleVoorraadViewModel avvm, DataRow row)
        {
            // artikelID has no DBNull check, unlike the two row ids below, so the stock query must
            // return an article id in every row; Convert.ToInt32 throws on DBNull.
            avvm.artikelID = Convert.ToInt32(row["artikelID"]);
            // A null list or incoming row id becomes 0, so 0 stands for both a null and a stored
            // 0.
            if (row["LstregID"] != DBNull.Value)
                avvm.LstregID = Convert.ToInt32(row["LstregID"]);
            else
                avvm.LstregID = 0;

            if (row["Aanreg_ID"] != DBNull.Value)
                avvm.AanregID = Convert.ToInt32(row["Aanreg_ID"]);
            else
                avvm.AanregID = 0;

            avvm.Omschrijving = row["Omschrijving"].ToString();
            // If a count column holds a fractional number, Convert.ToInt32 rounds to the nearest
            // whole number with halves to even, so 2.5 becomes 2 and 3.5 becomes 4; none of these
            // counts has a null check.
            avvm.VoorraadStelen = Convert.ToInt32(row["VoorraadStelen"]);
            avvm.Kleurcode = row["Kleurcode"].ToString();
            avvm.S01 = row["S01"].ToString();
            avvm.S02 = row["S02"].ToString();
            avvm.S03 = row["S03"].ToString();
            avvm.S04 = row["S04"].ToString();
            // Math.Round on a decimal rounds halves to the even digit by default, so 1.125 becomes
            // 1.12 and 1.135 becomes 1.14; Convert.ToDecimal throws on DBNull, so every row needs
            // a price.
            avvm.SteelPrijs = Math.Round(Convert.ToDecimal(row["SteelPrijs"]), 2);
            avvm.LandHerkomst = row["LandHerkomst"].ToString();
            avvm.Artikelgroep = row["Artikelgroep"].ToString();
            // A date written as text is read in month/day/year order, whatever the current culture.
            avvm.Leverdatum = Convert.ToDateTime(row["Leverdatum"], CultureInfo.InvariantCulture);
            avvm.AantalRegels = Convert.ToInt32(row["AantalRegels"]);
            avvm.VoorraadEenheden = Convert.ToInt32(row["VoorraadEenheden"]);
            avvm.StelenPerEenheid = Convert.ToInt32(row["StelenPerEenheid"]);
            avvm.MPS = row["MPS"].ToString();

            // A missing volume reads as 0 m³ per unit rather than failing, unlike the other
            // numeric columns apart from the two row ids.
            if (row["VolumeM3PerEenheid"] != DBNull.Value)
                avvm.VolumeM3PerEenheid = Convert.ToDouble(row["VolumeM3PerEenheid"]);
            else
                avvm.VolumeM3PerEenheid = 0;
            // The ids and Lengte carry no null check, so these columns must be filled in every
            // stock row.
            avvm.LandId = Convert.ToInt32(row["LandId"]);
            avvm.WarengroepId = Convert.ToInt32(row["WarengroepId"]);
            avvm.WarenGroepOmschrijving = row["WarenGroepOmschrijving"].ToString();
            // The column is named WarenGroepNummer with a capital G; a DataRow lookup by name
            // falls back to a case-insensitive match when there is no exact one.
            avvm.WarengroepNummer = row["WarenGroepNummer"].ToString();
            avvm.KleurId = Convert.ToInt32(row["KleurId"]);
            avvm.Lengte = Convert.ToDecimal(row["Lengte"]);
        }
    }
}
