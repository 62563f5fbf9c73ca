/*
 * Holds one customer visit as a row for a local SQLite table and as a line of a report grid. The
 * SQLite attributes make ID the auto-incremented key. Each Report attribute sets whether a
 * property shows in the report and, where shown, its caption, display format, width or left
 * pinning. Dates are kept as strings in the format from sData.DateStringFormatForDatabase. Most
 * string getters turn a null backing field into an empty string, so readers get "" even for a row
 * whose column was null.
 */
using DevExpress.Mobile.DataGrid;
using SoldaVel.Mobile.Model.Report;
using SoldaVel.Mobile.Helper;
using SQLite;
using System;

namespace SoldaVel.Mobile.Model.Visit
{
    public class eVisit
    {
        private int _ID;
        private int _Status;
        private string _StartDate;
        private string _StartTime;
        private string _EndDate;
        private string _EndTime;
        private int _CompanyID;
        private string _SalesmanCode;
        private string _SalesmanName;
        private string _CustomerCode;
        private string _CustomerName;
        private string _City;
        private string _Town;
        private string _Country;
        private string _Address;
        private string _Latitude;
        private string _Longtitude;
        private string _Department;
        private string _AuthorizedPerson;
        private string _VisitType;
        private string _Notes;
        private string _Attacments;
        private bool _RootEnable;
        private bool _RootOrderEnable;
        private int _RootOrderNumber;
        private string _RootUserCode;
        
        /// <summary>
        /// Starts a new visit with StartDate and EndDate both set to today's date in the database
        /// string format, with the time of day dropped by .Date. ID, Status and CompanyID start at
        /// 0 and the text fields start empty. The four Root fields are not set here, so they keep
        /// their type defaults: false, false, 0 and null.
        /// </summary>
        public eVisit()
        {
            ID = 0;
            Status = 0;
            StartDate = DateTime.Now.Date.ToString(sData.DateStringFormatForDatabase());
            EndDate = DateTime.Now.Date.ToString(sData.DateStringFormatForDatabase());
            CompanyID = 0;
            SalesmanCode = "";
            SalesmanName = "";
            CustomerCode = "";
            StartTime = "";
            EndTime = "";
            CustomerName = "";
            City = "";
            Town = "";
            Country = "";
            Address = "";
            Latitude = "";
            Longtitude = "";
            Department = "";
            AuthorizedPerson = "";
            VisitType = "";
            Notes = "";
            Attacments = "";
        }

        /// <summary>
        /// ID is 0 after construction; with the SQLite AutoIncrement attribute the database assigns
        /// the real key when the row is inserted.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        [Report(IsVisible=false)]
        public int ID { get => _ID; set => _ID = value; }

        [Report(IsVisible =false)]
        public int Status { get => _Status; set => _Status = value; }

        /// <summary>
        /// StartDate and EndDate return their backing field as is, with no null-to-empty step, so a
        /// null stored date comes back as null. The dd-MM-yyyy DisplayFormat is report metadata and
        /// does not change the stored string.
        /// </summary>
        [Report(Caption = "Baş.Tarih", DisplayFormat = "dd-MM-yyyy", FixedStyle = FixedStyle.Left)]
        public string StartDate { get => _StartDate; set => _StartDate = value; }

        [Report(Caption = "Baş.Saat")]
        public string StartTime { get => _StartTime == null ? "" : _StartTime; set => _StartTime = value; }

        [Report(Caption = "Bit.Tarih", DisplayFormat = "dd-MM-yyyy")]
        public string EndDate { get => _EndDate; set => _EndDate = value; }

        [Report(Caption = "Bit.Saat")]
        public string EndTime { get => _EndTime == null ? "" : _EndTime; set => _EndTime = value; }
        [Report(IsVisible = false)]
        public int CompanyID { get => _CompanyID; set => _CompanyID = value; }

        [Report(IsVisible = false)]
        public string SalesmanCode { get => _SalesmanCode; set => _SalesmanCode = value; }

        [Report(Caption = "Plasiyer")]
        public string SalesmanName { get => _SalesmanName == null ? "" : _SalesmanName; set => _SalesmanName = value; }

        [Report(Caption = "CariKodu")]
        public string CustomerCode { get => _CustomerCode == null ? "" : _CustomerCode; set => _CustomerCode = value; }

        [Report(Caption = "Cari Ünvanı",Width = 200)]
        public string CustomerName { get => _CustomerName == null ? "" : _CustomerName; set => _CustomerName = value; }

        [Report(Caption = "İL")]
        public string City { get => _City == null ? "" : _City; set => _City = value; }

        [Report(Caption = "İLÇE")]
        public string Town { get => _Town == null ? "" : _Town; set => _Town = value; }

        [Report(Caption = "ÜLKE")]
        public string Country { get => _Country == null ? "" : _Country; set => _Country = value; }

        /// <summary>
        /// Hidden properties like this one are still mapped as table columns; IsVisible = false
        /// only keeps them out of the report.
        /// </summary>
        [Report(IsVisible=false)]
        public string Address { get => _Address == null ? "" : _Address; set => _Address = value; }

        [Report(IsVisible = false)]
        public string Latitude { get => _Latitude == null ? "" : _Latitude; set => _Latitude = value; }

        /// <summary>
        /// Under sqlite-net the property name is also the column name, so renaming this property
        /// changes the stored column.
        /// </summary>
        [Report(IsVisible = false)]
        public string Longtitude { get => _Longtitude == null ? "" : _Longtitude; set => _Longtitude = value; }

        [Report(IsVisible = false)]
        public string Department { get => _Department == null ? "" : _Department; set => _Department = value; }

        [Report(IsVisible = false)]
        public string AuthorizedPerson { get => _AuthorizedPerson == null ? "" : _AuthorizedPerson; set => _AuthorizedPerson = value; }

        [Report(IsVisible = false)]
        public string VisitType { get => _VisitType == null ? "" : _VisitType; set => _VisitType = value; }

        [Report(IsVisible = false)]
        public string Notes { get => _Notes == null ? "" : _Notes; set => _Notes = value; }

        [Report(IsVisible = false)]
        public string Attacments { get => _Attacments == null ? "" : _Attacments; set => _Attacments = value; }
        /// <summary>
        /// RootEnable, RootOrderEnable, RootOrderNumber and RootUserCode are the only fields the
        /// constructor leaves alone. Unlike the other text getters, RootUserCode can return null.
        /// </summary>
        [Report(IsVisible = false)]
        public bool RootEnable { get => _RootEnable; set => _RootEnable = value; }
        [Report(IsVisible = false)]
        public bool RootOrderEnable { get => _RootOrderEnable; set => _RootOrderEnable = value; }
        [Report(IsVisible = false)]
        public int RootOrderNumber { get => _RootOrderNumber; set => _RootOrderNumber = value; }
        [Report(IsVisible = false)]
        public string RootUserCode { get => _RootUserCode; set => _RootUserCode = value; }

      }
}
