/*
 * Local SQLite record shapes for a collection document: a header, its lines, and a COLLECTION
 * wrapper that pairs one header with its list of lines. Both constructors fill the inherited
 * fields with non-null defaults, so a freshly created record has no null strings and carries
 * today's date. Each record gets its own auto-increment ID. A line refers to its header only
 * through the plain integer FicheID, which stays 0 until a caller copies the header's ID into it.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.lorlarixProcess.Collection
{
    /// <summary>
    /// Neither list nor header is created here, so FicheLines is null until it is assigned.
    /// </summary>
    public class COLLECTION
    {
        public eCollectionFiche FicheHeader { get; set; }
        public List<eCollectionFicheLine> FicheLines { get; set; }
    }

    public class eCollectionFiche : SoldaVel.EntityMain.lorlarixProcess.Collection.eCollectionFiche
    {
        public eCollectionFiche()
        {
            GUID = "";
            STATUS = 0;
            CUSTOMER_CODE = "";
            CUSTOMER_NAME = "";
            // Stored as a string of the local date with a zero-padded month and day, not as a
            // DateTime.
            DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            DOCUMENT_SERIAL = "";
            DOCUMENT_NUMBER = 0;
            DOCUMENT_CURRENCY_NO = 0;
            // The main currency rate starts at 1 while the currency number is 0, and the alternate
            // currency number and rate both start at 1.
            DOCUMENT_CURRENCY_CURR = 1;
            DOCUMENT_CURRENCY_CODE = "TL";
            DOCUMENT_ALT_CURRENCY_NO = 1;
            DOCUMENT_ALT_CURRENCY_CURR = 1;
            EMAIL = "";
            BRANCH_NR = 0;
            FIRM_NR = 0;
            SALESMAN_CODE = "";
            // This reference number defaults to the string "0", not to an empty string like the
            // other text fields.
            MIKROREC_REFNO = "0";
            TRANSFER_ERROR = "";
            COLLECTION_HEADER = "";
            RootEnable = false;
            RootOrderEnable = false;
            RootOrderNumber = 0;
            RootUserCode = "";
            GEN_EXPL1 = "";
            GEN_EXPL2 = "";
            GEN_EXPL3 = "";
            GEN_EXPL4 = "";
            GEN_EXPL5 = "";
            PROJECT_CODE = "";
            RESP_CENTER = "";
            COLLECTIONTYPE = 1; // Tahsilat - //odeme
            GENERAL_TOTAL = 0;
        }
        /// <summary>
        /// Backing field for the primary key; with sqlite-net, an object inserted with ID 0
        /// receives the generated value.
        /// </summary>
        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }
    }

    public class eCollectionFicheLine : SoldaVel.EntityMain.lorlarixProcess.Collection.eCollectionFicheLine
    {
        public eCollectionFicheLine()
        {
            CARD_CODE = "";
            CARD_NAME = "";
            CARD_CURRENCY_NO = 0;
            CARD_CURRENCY_CURR = 1;
            TOTAL = 0;
            EXPLAIN = "";
            EXPIRY_DATE = DateTime.Now.Date.ToString("yyyy-MM-dd");
            BANK_CODE = "";
            BANK_BRANCH_CODE = "";
            CHECK_BOND_NUMBER = "";
            BANK_ACOUNT_NUMBER = "";
            CHA_CINSI = 0;
            CIRO_IMZA = 0;
            ORIGINAL_PAYER = "";
            PROCESSTYPENAME = "";
            REFNO = "";
        }
        private int _ID;
        [PrimaryKey, AutoIncrement]
        public int ID { get { return _ID; } set { _ID = value; } }

        /// <summary>
        /// This is not a database foreign key, only an int that must hold the header's ID for the
        /// lines to be found again.
        /// </summary>
        private int _FicheID;
        public int FicheID { get { return _FicheID; } set { _FicheID = value; } }
    }
    /// <summary>
    /// Adds nothing to the inherited type.
    /// </summary>
    public class eCollectionSP : SoldaVel.EntityMain.lorlarixProcess.Collection.eCollectionSP { }
}
