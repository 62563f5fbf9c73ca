/*
 * Shows a customer's authorized contacts and lets the user call, text or email one by tapping its
 * phone or email frame. The constructor binds the given list as the page's binding context, and
 * each tap handler reads its contact from the tapped frame's binding context, so those frames must
 * sit in the list's item template.
 */
using Xamarin.Forms;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.EntityMain.Customer;
using Xamarin.Essentials;
using SoldaVel.EntityMain.Customer.CARD;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Views.Customers.CustomerDetail
{
	public partial class DetailAuthorized : mCntPage
	{
		public DetailAuthorized(List<eCustomerAuthorized> CustomerAuthorizedList)
		{
			InitializeComponent();

			Icon = "person.png";
			BindingContext = CustomerAuthorizedList;
		}

		/// <summary>
		/// Clearing the selection keeps rows from staying highlighted; the resulting second event
		/// carries a null item and changes nothing.
		/// </summary>
		private void lstCustomerAuthorized_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			lstCustomerAuthorized.SelectedItem = null;
		}

		private async void TapPhone_Tapped(object sender, System.EventArgs e)
		{
			Frame selectedFrame = (Frame)sender;
			eCustomerAuthorized selectedCustomerAuthorized = (selectedFrame.BindingContext as eCustomerAuthorized);
			if (selectedCustomerAuthorized != null && !string.IsNullOrWhiteSpace(selectedCustomerAuthorized.PHONE))
			{
				// The chosen label is matched by exact text below, so renaming a button needs its
				// case renamed too; cancel matches no case.
				string selectedAction = await DisplayActionSheet("Seçim..", "Vazgeç", null, "Ara", "Mesaj Gönder");
				switch (selectedAction)
				{
					case "Ara":
						try
						{
							PhoneDialer.Open(selectedCustomerAuthorized.PHONE);
						}
						catch (System.Exception) { }
						break;
					case "Mesaj Gönder":
						try
						{
							await Sms.ComposeAsync(new SmsMessage("", new string[] { selectedCustomerAuthorized.PHONE }));
						}
						catch (System.Exception) { }
						break;
				}
			}
		}

		private async void TapEmail_Tapped(object sender, System.EventArgs e)
		{
			Frame selectedFrame = (Frame)sender;
			eCustomerAuthorized selectedCustomerAuthorized = (selectedFrame.BindingContext as eCustomerAuthorized);
			if (selectedCustomerAuthorized != null && !string.IsNullOrWhiteSpace(selectedCustomerAuthorized.EMAIL))
			{
				try
				{
					await Xamarin
					.Essentials
					.Email
					.ComposeAsync(new EmailMessage
					{
						Subject = "",
						Body = "",
						To = new List<string> { selectedCustomerAuthorized.EMAIL }
					});
				}
				catch (System.Exception) { }
			}
		}
	}
}
