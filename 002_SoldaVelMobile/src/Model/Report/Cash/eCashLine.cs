/*
 * A row in a cash movement report grid. Report attributes on each property set whether the column
 * shows, plus its caption, width, display format and whether it is pinned or summed. The cash code
 * and name are hidden, and the date column is pinned to the left. Input and output amounts are
 * summed into grid totals. The constructor gives strings empty values, amounts zero, and the date
 * a fixed early value instead of default(DateTime).
 */
using DevExpress.Mobile.DataGrid;
using System;
namespace SoldaVel.Mobile.Model.Report.Cash
{
    public class eCashLine
    {
        private string _CASHCODE;
        private string _CASHNAME;
        private DateTime _DATE;
        private string _PROCESSTYPE;
        private string _FICHENO;
        private string _GEN_EXPLAIN;
        private double _INPUT;
        private double _OUTPUT;

        public eCashLine()
        {
            CASHCODE = "";
            CASHNAME = "";
            // A fixed early date marks a row that has no real date, while staying a valid
            // DateTime.
            DATE_ = new DateTime(1900, 1, 1);
            PROCESSTYPE = "";
            FICHENO = "";
            GEN_EXPLAIN = "";
            LINE_EXP = "";
            INPUT = 0;
            OUTPUT = 0;
        }
        [Report(IsVisible = false)]
        public string CASHCODE { get { return _CASHCODE; } set { _CASHCODE = value; } }
        [Report(IsVisible = false)]
        public string CASHNAME { get { return _CASHNAME; } set { _CASHNAME = value; } }
        /// <summary>
        /// The column shows day-month-year, while the value stays a DateTime.
        /// </summary>
        [Report(Caption = "Tarih", FixedStyle = FixedStyle.Left, DisplayFormat = "dd-MM-yyyy")]
        public DateTime DATE_ { get { return _DATE; } set { _DATE = value; } }
        [Report(Caption = "İşlem", Width = 140)]
        public string PROCESSTYPE { get { return _PROCESSTYPE; } set { _PROCESSTYPE = value; } }
        [Report(Caption = "Fiş No")]
        public string FICHENO { get { return _FICHENO; } set { _FICHENO = value; } }
        [Report(Caption = "Açıklama", Width = 140)]
        public string GEN_EXPLAIN { get { return _GEN_EXPLAIN; } set { _GEN_EXPLAIN = value; } }

        /// <summary>
        /// "{0:N2}" shows two decimals with group separators, for example 1234.5 as "1,234.50" in
        /// an English culture.
        /// </summary>
        [Report(Caption = "Giriş", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double INPUT { get { return _INPUT; } set { _INPUT = value; } }
        [Report(Caption = "Çıkış", DisplayFormat = "{0:N2}", IsTotalSummary = true, SummaryType = SummaryType.Sum)]
        public double OUTPUT { get { return _OUTPUT; } set { _OUTPUT = value; } }

        /// <summary>
        /// This auto-property has no backing field, unlike the others, but it is still set to "" in
        /// the constructor.
        /// </summary>
        [Report(Caption = "İşl.Açıklama", Width = 150)]
        public string LINE_EXP { get; set; }

    }
}
