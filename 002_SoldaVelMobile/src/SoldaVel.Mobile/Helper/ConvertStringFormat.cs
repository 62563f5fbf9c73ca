/*
 * Value converters for XAML bindings that turn a value into text and, when a converter parameter
 * is given, prefix it as "parameter : text". Subclasses override Format to apply the session's
 * unit or total decimal setting to doubles, or to upper-case the result. ConvertBack returns its
 * input unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Helper
{
    /// <summary>
    /// Liste satırlarında "Başlık : Değer" biçimi
    /// </summary>
    public class ConvertStringFormat : IValueConverter
    {
        protected virtual string Format(object value)
        {
            return value == null ? "" : value.ToString();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Double, decimal and float are all boxed as double before Format, so the subclasses'
            // "value is double" tests also catch decimal and float inputs.
            string text = value is double || value is decimal || value is float ? Format(System.Convert.ToDouble(value)) : Format(value);
            // With parameter "Miktar" and value 5, the base converter returns "Miktar : 5"; a null
            // parameter returns just the text.
            return parameter == null ? text : parameter + " : " + text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    public class ConvertStringFormatForUnits : ConvertStringFormat
    {
        protected override string Format(object value)
        {
            // The format is "N" plus the user's unit decimals, defaulting to 2, in invariant
            // culture: 1234.5 becomes "1,234.50".
            return value is double ? sData.convertStringFromDouble(sData.UnitDecimal(), (double)value) : base.Format(value);
        }
    }

    public class ConvertStringFormatForTotal : ConvertStringFormat
    {
        protected override string Format(object value)
        {
            return value is double ? sData.convertStringFromDouble(sData.TotalDecimal(), (double)value) : base.Format(value);
        }
    }

    public class ConvertStringToUpper : ConvertStringFormat
    {
        protected override string Format(object value)
        {
            return base.Format(value).ToUpper();
        }
    }
}
