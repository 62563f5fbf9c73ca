/*
 * Defines an attribute whose named arguments describe one grid column: its caption, display
 * format, width, visibility, fixed position and whether it has a total summary of a DevExpress
 * SummaryType. The constructor fills in defaults first, and the named arguments in each usage then
 * overwrite only the properties they mention.
 */
using DevExpress.Mobile.DataGrid;
using System;

namespace SoldaVel.Mobile.Model.Report
{
    public class ReportAttribute : Attribute
    {
        private string _FieldName;
        private string _Caption;
        private string _DisplayFormat;
        private bool _isVisible;
        private double _Width;
        private FixedStyle _FixedStyle;
        private bool _isTotalSummary;
        private SummaryType _SummaryType;

        public ReportAttribute()
        {
            _FieldName = "";
            _Caption="";
            _DisplayFormat = "";
            _isVisible = true;
            _Width = 0;
            FixedStyle = FixedStyle.None;
            _isTotalSummary = false;
            SummaryType = SummaryType.None;
        }

        /// <summary>
        /// The three string getters turn a null backing field into "", so readers never get null
        /// even if a usage sets one to null. FieldType has no such guard and is null unless it is
        /// set.
        /// </summary>
        public string FieldName { get => _FieldName ?? ""; set => _FieldName = value; }
        public string Caption { get => _Caption ?? ""; set => _Caption = value; }
        public string DisplayFormat { get => _DisplayFormat ?? ""; set => _DisplayFormat = value; }
        public bool IsVisible { get => _isVisible; set => _isVisible = value; }
        public double Width { get => _Width; set => _Width = value; }
        public FixedStyle FixedStyle { get => _FixedStyle; set => _FixedStyle = value; }
        public bool IsTotalSummary { get => _isTotalSummary; set => _isTotalSummary = value; }
        public SummaryType SummaryType { get => _SummaryType; set => _SummaryType = value; }
        public string FieldType { get; set; }
    }
}
