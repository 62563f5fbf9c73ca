/*
 * Shows the daily summary list in three tabs (summary, import and export), each given the same
 * list instance.
 */
using SoldaVel.EntityMain.Report.DailySummary;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Report.DailySummary
{
    public class pageDaily : TabbedPage
    {
        public pageDaily(List<eDailySummary> list)
        {
            Title = "Günlük Özet";
            Children.Add(new DailySummary(list));
            Children.Add(new DailyImport(list));
            Children.Add(new DailyExport(list));
        }
    }
}
