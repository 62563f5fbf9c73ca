using SoldaVel.Core.Constants;
using SoldaVel.Core.Helpers;
using SoldaVel.Entities.Requests.Announcement;
using SoldaVel.Entities.Results.Announcements;
using SoldaVel.Mobile.Constants;
using SoldaVel.Mobile.Helpers;
using SoldaVel.Mobile.Services.Announcement;
using SoldaVel.Mobile.Services.Ticket;
using SoldaVel.Mobile.Services.User;
using SoldaVel.Mobile.Views.Ticket;
using SoldaVel.Mobile.Views.SiteGroup;
using SoldaVel.Mobile.Views.Stock;
using SoldaVel.Mobile.Services.Local;
using SoldaVel.Mobile.Services.Stock;

using Plugin.DeviceInfo;

using Syncfusion.SfBusyIndicator.XForms;


using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Entities.Requests.User;
using SoldaVel.Entities.ApiResults;
using SoldaVel.Entities.Results.Tickets;
using SoldaVel.Entities.Results.Users;
using SoldaVel.Entities.Results.Stocks;
using SoldaVel.Mobile.ViewModels.Main;
using SoldaVel.Mobile.Animations;
using SoldaVel.Mobile.Views.Map;
using SoldaVel.Entities.Requests.Stocks;
using Rg.Plugins.Popup.Extensions;
using SoldaVel.Mobile.Views.User;
using SoldaVel.Mobile.ViewsModel.Devices;

namespace SoldaVel.Mobile.Views.Main {
    /// <summary>
    /// ANASAYFA
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage {
    }
}
