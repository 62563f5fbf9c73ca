/*
 * Wraps any sequence in an ObservableCollection for data binding; a null sequence gives an empty
 * collection instead of null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SoldaVel.Mobile.Helper
{
    public class ChartConverter<T>
    {
        public ChartConverter(IEnumerable<T> list)
        {
            Data = list == null ? new ObservableCollection<T>() : new ObservableCollection<T>(list);
        }

        public ObservableCollection<T> Data { get; set; }
    }
}
