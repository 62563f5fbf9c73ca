/*
 * Shows a map centered on the given latitude and longitude, with one pin labeled by the address
 * found for that point. The constructor stores the coordinates and starts GetPosition, which
 * checks the location-always permission, shows the busy indicator and awaits CreateMap. CreateMap
 * looks up the address, builds the map and pin, zooms in, and replaces the page content.
 */
using Acr.UserDialogs;
using SoldaVel.Mobile.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Customers
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CustomerMap : CustomControls.mCntPage
	{		
		/// <summary>
		/// Created in CreateMap; GetAddress reads it, so GetAddress depends on CreateMap having run
		/// first.
		/// </summary>
		private Geocoder geoCoder;		
		double _Latitude; double _Longitude;
		public CustomerMap (double Latitude,double Longitude)
		{			
			_Latitude = Latitude;
			_Longitude = Longitude;
			InitializeComponent ();					
			Title = "Konum Bilgisi";		
			indicator.IsBusy = false;
			indicator.IsVisible = false;
			// Not awaited, so the constructor returns before the map exists.
			GetPosition();
		}
		private async void GetPosition()
		{
			// Without permission it returns before the indicator is shown, and the page keeps its
			// XAML content.
			if (await CheckPermission.Check<Permissions.LocationAlways>(new Permissions.LocationAlways()) != PermissionStatus.Granted) return;	
			indicator.IsBusy = true;
			indicator.IsVisible = true;			
			try
            {                    
                await CreateMap();
            } catch (Exception)
            {
				// Catches failures while building the map; a failed address lookup is handled
				// inside CreateMap.
				sData.ShortMessage("Konum Bulunamadı");
            }			
			indicator.IsBusy = false;
			indicator.IsVisible = false;
		}
		private async System.Threading.Tasks.Task CreateMap()
		{
			var address = "";
			geoCoder = new Geocoder();
			try
			{
				var approximateLocations = await geoCoder.GetAddressesForPositionAsync(new Position(_Latitude, _Longitude));
				// Takes the first candidate, or null when there are none, which leaves the pin's
				// address and label empty.
				address = approximateLocations.FirstOrDefault();
			}
			catch(Exception)
			{
				sData.ShortMessage("Konum servisine ulaşılamadı.Servisin aktif olduğundan emin olun.");
			}			
			var map = new Xamarin.Forms.Maps.Map
			{				
				HasScrollEnabled = true,
				HasZoomEnabled = true,
				IsShowingUser = true,
				MapType = MapType.Street
			};

			var customerPin = new Pin
			{
				Type = PinType.Place,				
				Address = address,
				Label = address,
				Position = new Position(_Latitude, _Longitude)
			};
			customerPin.MarkerClicked += customerPin_Clicked;
			map.Pins.Add(customerPin);
			// Centers on the pin's own coordinates with a 250 metre radius.
			map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(_Latitude, _Longitude), Distance.FromMeters(250)));
			Content = map;
		}
        private void customerPin_Clicked(object sender, EventArgs e)
		{
			var pin = (Pin) sender;			
		}
        private async System.Threading.Tasks.Task<string> GetAddress(Position pos)
        {
            try
            {
                string adress = "";
                var position = pos;
                IEnumerable<string> possibleAddresses = await geoCoder.GetAddressesForPositionAsync(position);
                // Joins every candidate with a trailing newline, e.g. "A" and "B" give "A\nB\n".
                foreach (var a in possibleAddresses)
                {
                    adress = adress + a + "\n";
                }
                return adress;
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
