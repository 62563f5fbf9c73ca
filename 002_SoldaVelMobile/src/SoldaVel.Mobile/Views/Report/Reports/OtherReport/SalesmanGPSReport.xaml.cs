/*
 * Shows a list of GPS track entries as numbered pins on a street map that replaces the page
 * content. The constructor stores the list and starts GetPosition without awaiting it. GetPosition
 * requires the always-on location permission, then runs CreateMap while the busy indicator is
 * shown. CreateMap pins each entry that has both coordinates and centres the view on the first
 * pin.
 */
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using System.Collections.Generic;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;
using Map = Xamarin.Forms.Maps.Map;
using Position = Xamarin.Forms.Maps.Position;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace SoldaVel.Mobile.Views.Report.Reports.OtherReport
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesmanGPSReport : mCntPage
    {

        private Geocoder geoCoder;

        IList<eGpsTrack> _GpsList;

        public SalesmanGPSReport(IList<eGpsTrack> GpsList)
        {
            _GpsList = GpsList;

            InitializeComponent();

            Title = "Plasiyer Konum Bilgisi";
            // The indicator stays hidden until GetPosition has the permission result.
            sData.hideIndicator(indicator);

            GetPosition();
        }

        async void GetPosition()
        {
            var StatusStorageRead = await CheckPermission.Check<Permissions.LocationAlways>(new Permissions.LocationAlways());
            // Without the permission, nothing else happens: the page keeps its XAML content and no
            // message is shown.
            if (StatusStorageRead == PermissionStatus.Granted )
            {
                sData.showIndicator(indicator);
                try
                {
                    CreateMap();
                }
                catch (Exception ex)
                {
                    sData.ShortMessage("Konum Bulunamadı.");
                }
                sData.hideIndicator(indicator);
            }
        }

        void CreateMap()
        {
            if(_GpsList != null && _GpsList.Count > 0)
            {
                this.geoCoder = new Geocoder();
                var map = new Map
                {
                    HasScrollEnabled = true,
                    HasZoomEnabled = true,
                    IsShowingUser = true,
                    MapType = MapType.Street
                };
                for (int i = 0; i < _GpsList.Count; i++)
                {
                    // Entries with a blank latitude or longitude get no pin, but they still use up
                    // an index.
                    if (!string.IsNullOrWhiteSpace(_GpsList[i].Latitude) && !string.IsNullOrWhiteSpace(_GpsList[i].Longtitude))
                    {
                        // The label number comes from the list position i+1, so if entry 0 is
                        // skipped the first pin reads "2 -".
                        var customerPin = new Pin
                        {
                            Type = PinType.Place,
                            Address = _GpsList[i].Address,
                            Label = (i+1).ToString()+" -"+ _GpsList[i].ModuleName+" - Saat : "+ _GpsList[i].TrackTime+" - "+ _GpsList[i].CustomerName
                            ,
                            Position = new Position(Convert.ToDouble(_GpsList[i].Latitude, sData.numberFormat), Convert.ToDouble(_GpsList[i].Longtitude, sData.numberFormat))
                        };
                        map.Pins.Add(customerPin);
                        customerPin.MarkerClicked += customerPin_Clicked;
                    }
                }
                // Every entry may have been skipped, and then the map keeps its default region.
                if (map.Pins.Count > 0)
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(
                        map.Pins[0].Position,
                        Distance.FromMeters(10000)
                        ));

                // The map replaces the whole content of the XAML page.
                this.Content = map;
            }

        }

        void customerPin_Clicked(object sender, EventArgs e)
        {
            // The sender is the tapped Pin, because CreateMap attaches this handler to each pin.
            var pin = (Pin)sender;
        }
    }
}
