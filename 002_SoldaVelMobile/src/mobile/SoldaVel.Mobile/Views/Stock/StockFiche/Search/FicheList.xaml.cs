/*
 * Shows a searchable list of stock fiches for the active user, filtered by a date range and by one
 * of two fiche types, and lets the user open a fiche's lines in a popup or delete it. Every filter
 * change, refresh or action result funnels into GetFicheList. It fills the shared parameters
 * object, loads the list from the local database when Status is 2 or from the remote service when
 * Status is 3, and converts dates for display. It then calls TextChanged, which applies the search
 * text and writes the count and total. The PageLoaded flag keeps loading off until the constructor
 * has set up both segment controls.
 */
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Fiche;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockFiche.Search
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FicheList : CustomControls.mCntPage
	{
		/// <summary>
		/// Shared with the caller and overwritten on every load. Its Status picks the data source,
		/// and its other fields carry the filter and the selected fiche's keys.
		/// </summary>
		eTempFicheParameters _Parameters = null;
		/// <summary>
		/// The last loaded list, with DATE already in display form. TextChanged filters this cached
		/// list without reloading it.
		/// </summary>
		List<eTempStockFiche> _TempFicheList = null;
		/// <summary>
		/// Stays false until the end of the constructor, so selection events raised while the
		/// segments are set up do not start a load.
		/// </summary>
		bool PageLoaded;

		public FicheList(eTempFicheParameters Parameters)
		{
			_Parameters = Parameters;
			InitializeComponent();

			Title = "Fiş Listesi";

			//Tarih için Tab ayarlanmış   
			List<string> DatePeriodForList = sData.DatePeriods();
			SegDateControl.ItemsSource = DatePeriodForList;
			SegDateControl.VisibleSegmentsCount = DatePeriodForList.Count;
			// Selecting 1 and then 0 makes the index actually change to 0, so the date handler
			// runs and fills both date pickers. GetFicheList still returns at once because
			// PageLoaded is false.
			SegDateControl.SelectedIndex = 1;
			SegDateControl.SelectedIndex = 0;

			//Fiş Tipi için Tab ayarlanmış   
			List<string> FicheDate = new List<string>() { "Depo Fişi", "Sayım Fişi" };
			SegFicheTypeControl.ItemsSource = FicheDate;
			SegFicheTypeControl.VisibleSegmentsCount = FicheDate.Count;
			SegFicheTypeControl.SelectedIndex = 0;

			// Only the remote source (Status 3) loads here, once. Other statuses load in
			// OnAppearing, which runs every time the page is shown.
			PageLoaded = true;
			if (_Parameters.Status == 3) GetFicheList();
			sData.hideIndicator(indicator);

		}



		#region FicheType


		private void SegFicheTypeControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
		{
			GetFicheList();
		}

		#endregion

		#region Date

		private void SegDateControl_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
		{
			string BeginDate = "", EndDate = "";
			sData.GetDateStringForReport(SegDateControl.SelectedIndex, out BeginDate, out EndDate);
			dtBeginDate.Date = sData.DateTimeFromScreen(BeginDate);
			dtEndDate.Date = sData.DateTimeFromScreen(EndDate);
			GetFicheList();
		}

		protected override void OnAppearing()
		{
			// Binds a new list built from the cached items, giving the list view a new reference
			// when the page shows again.
			if (_TempFicheList != null && _TempFicheList.Count > 0)
			{
				List<eTempStockFiche> l = _TempFicheList.ToList();
				lstFicheList.BindingContext = l;
			}
			// A remote list is not fetched again on reappearing. A local list is reloaded every
			// time, so changes made elsewhere show up.
			if (_Parameters.Status != 3)
			{
                GetFicheList();
            }

			sData.hideIndicator(indicator);
			base.OnAppearing();
		}
		private void dtBeginDate_DateSelected(object sender, DateChangedEventArgs e)
		{
			GetFicheList();
		}

		private void dtEndDate_DateSelected(object sender, DateChangedEventArgs e)
		{
			GetFicheList();
		}

		#endregion

		#region Get

		/// <summary>
		/// Callers never await this async void method, so their next lines run before the list
		/// arrives. Status values other than 2 or 3 leave _TempFicheList as it was.
		/// </summary>
		private async void GetFicheList()
		{

			if (PageLoaded)
			{

				using (wStockFicheManager fService = new wStockFicheManager())
				{
					using (StockFicheLocalDB fLocal = new StockFicheLocalDB())
					{
						sData.showIndicator(indicator);

						// Segment 0 ("Depo Fişi") maps to document type 25, and segment 1 ("Sayım
						// Fişi") maps to 50.
						_Parameters.DOCUMENTTYPE = (SegFicheTypeControl.SelectedIndex == 0) ? 25 : 50;


						// Drops the time part, formats the date with the screen format, then
						// converts it to the database form.
						_Parameters.BeginDate = sData.DateStringForDatabase(dtBeginDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
						_Parameters.EndDate = sData.DateStringForDatabase(dtEndDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
						_Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
						_Parameters.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
						_Parameters.BranchNo = sData.ActiveUser.UserDetail.Branch.NR;
						_Parameters.DorlariaVersion = sData.Company.DorlariaVersion;

						if (_Parameters.Status == 2)
						{
							_TempFicheList = fLocal.GetStockFicheList(_Parameters);
						}
						else if (_Parameters.Status == 3)
						{
							_TempFicheList = await fService.FicheList(_Parameters);
						}

						// Bound before the dates are converted. TextChanged rebinds afterwards and
						// overwrites the count label set below.
						lstFicheList.BindingContext = _TempFicheList;

						if (_TempFicheList != null)
						{
							for (int i = 0; i < _TempFicheList.Count; i++)
							{
								// Converts each item's date in place to display form. ItemSelected
								// converts it back before the item is used.
								_TempFicheList[i].DATE = sData.DateStringFromDatabase(_TempFicheList[i].DATE);
							}
							lblItemCount.Text = _TempFicheList.Count + " Adet";
						}
						else
						{
							lblItemCount.Text = "0 Adet";
						}
						TextChanged();
						sData.hideIndicator(indicator);
					}
				}
			}
		}

		/// <summary>
		/// Offers inspect or delete for the tapped fiche. Choosing "Vazgeç" or dismissing the sheet
		/// does nothing, and the row stays selected.
		/// </summary>
		private async void lstFicheList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (lstFicheList.SelectedItem != null)
			{
				string action = await DisplayActionSheet("Seçim", "Vazgeç", null, "İncele", "Sil");
				if (action != null && action != "Vazgeç")
				{
					sData.showIndicator(indicator);

					var Fiche = lstFicheList.SelectedItem as eTempStockFiche;
					if (Fiche != null)
					{
						// Turns the item's display date back into database form on the list item
						// itself, before it is passed to deletion.
						Fiche.DATE = sData.DateStringForDatabase(Fiche.DATE);

						switch (action)
						{
							case "İncele":

								using (wStockFicheManager fiche = new wStockFicheManager())
								{
									using (StockFicheLocalDB fLocal = new StockFicheLocalDB())
									{
										_Parameters.DocumentSerial = Fiche.DOCUMENT_SERIAL;
										_Parameters.DocumentNumber = Fiche.DOCUMENT_NUMBER;
										// The local lookup uses only RefNo, the fiche ID. The
										// remote call gets the whole parameters object, including
										// serial and number.
										_Parameters.RefNo = Fiche.ID;

										STOCKFICHE _ProcessStockFiche = null;
										if (_Parameters.Status == 2)
										{
											_ProcessStockFiche = fLocal.GetStockFICHE(_Parameters.RefNo);
										}
										else
										{
											_ProcessStockFiche = await fiche.GetStockFiche(_Parameters);
										}

										// When no fiche comes back, the user is told and the list
										// is reloaded.
										if (_ProcessStockFiche == null)
										{
											sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
											sData.hideIndicator(indicator);
											GetFicheList();
											return;
										}

										if (_ProcessStockFiche.StockLine != null)
										{
											sData.hideIndicator(indicator);
											await Navigation.PushPopupAsync(new Views.Stock.StockFiche.Search.popFicheDetail(_ProcessStockFiche.StockLine), true);
										}
										else
										{
											sData.hideIndicator(indicator);
											await Task.Delay(50);
											sData.ShortMessage("Fiş hareketlerine ulaşılamadı.");
											GetFicheList();
										}

										// Clearing the selection raises ItemSelected again with no
										// item, which reaches the last else branch and reloads the
										// list.
										lstFicheList.SelectedItem = null;
										return;
									}
								}
							case "Sil":
								// STATUS 3 marks a transferred fiche, the same value that shows
								// the transferred badge in the cell. Deletion goes only to the
								// local database.
								if (Fiche.STATUS != 3)
								{
									sData.hideIndicator(indicator);
									if (await DisplayAlert("UYARI !.", "Seçili fiş silinecektir.Emin misiniz ?.", "Sil", "Vazgeç"))
									{
										using (StockFicheLocalDB fLocal = new StockFicheLocalDB())
										{
											eOperationResult<eTempStockFiche> _OprResult;
											fLocal.DeleteFiche(Fiche, out _OprResult);
											if (_OprResult.IsSucceeded)
											{
												// Clears the app-wide active fiche after a
												// successful delete.
												sData.ActiveFiche = null;


												// iOS gets a modal alert here, and other platforms
												// get a short toast through ShortMessage.
												if (Device.RuntimePlatform == "iOS")
												{
													await DisplayAlert("BİLGİ !.", "Fiş başarıyla silindi.", "Tamam");
												}
												else
												{
													sData.ShortMessage("Fiş başarıyla silindi.");
												}

												GetFicheList();
											}
											else
											{

												if (Device.RuntimePlatform == "iOS")
												{
													await DisplayAlert("UYARI !.", _OprResult.Message, "Tamam");
												}
												else
												{
													sData.ShortMessage(_OprResult.Message);
												}
											}
										}
									}
									else
									{
										// The user declined the delete, so the list is only
										// reloaded.
										sData.hideIndicator(indicator);
										GetFicheList();
									}
								}
								else
								{
									// The reload starts before the warning, because GetFicheList
									// is not awaited.
									GetFicheList();
									if (Device.RuntimePlatform == "iOS")
									{
										sData.hideIndicator(indicator);
										await DisplayAlert("UYARI !.", "Transfer edilmiş fişler silinemez.", "Tamam");
									}
									else
									{
										sData.hideIndicator(indicator);
										sData.ShortMessage("Transfer edilmiş fişler silinemez.");
									}
									return;
								}
								break;

						}

					}
					else
					{
						sData.hideIndicator(indicator);
						GetFicheList();
						sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
					}
				}
				else
				{
					// Reached when the selection is cleared, including the reset done after an
					// inspect. The list is reloaded.
					sData.hideIndicator(indicator);
					GetFicheList();
				}
			}
		}

		/// <summary>
		/// The refresh spinner stops at once, since the load runs on without being awaited; the
		/// page indicator covers the load instead.
		/// </summary>
		private void lstFicheList_Refreshing(object sender, EventArgs e)
		{
			GetFicheList();
			lstFicheList.IsRefreshing = false;

		}

		private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextChanged();


		}

		/// <summary>
		/// Keeps fiches whose main or target warehouse name, document serial or DORLARIA_REC_REFNO
		/// contains the search text, checked in lowercase, uppercase and as typed. For example,
		/// "abc" matches "ABC Depo" through the lowercase test. Blank text shows the whole cached
		/// list. The label shows the count and the NET_TOTAL sum, formatted with TotalDecimal
		/// decimals.
		/// </summary>
		void TextChanged()
		{
			List<eTempStockFiche> l = _TempFicheList;
			if (_TempFicheList != null && _TempFicheList.Count > 0 && !string.IsNullOrWhiteSpace(txtSearchBar.Text))
			{
				string SearchText = txtSearchBar.Text;
				l = l.Where(c =>
				 c.MAIN_WAREHOUSE_NAME.ToLower().Contains(SearchText.ToLower()) ||
				 c.TARGET_WAREHOUSE_NAME.ToLower().Contains(SearchText.ToLower()) ||
				 c.DOCUMENT_SERIAL.ToLower().Contains(SearchText.ToLower()) ||
				 c.DORLARIA_REC_REFNO.ToString().Contains(SearchText.ToLower()) ||

				 c.MAIN_WAREHOUSE_NAME.ToUpper().Contains(SearchText.ToUpper()) ||
				 c.TARGET_WAREHOUSE_NAME.ToUpper().Contains(SearchText.ToUpper()) ||
				 c.DOCUMENT_SERIAL.ToUpper().Contains(SearchText.ToUpper()) ||
				 c.DORLARIA_REC_REFNO.ToString().Contains(SearchText.ToUpper()) ||

				 c.MAIN_WAREHOUSE_NAME.Contains(SearchText) ||
				 c.DOCUMENT_SERIAL.Contains(SearchText) ||
				 c.DORLARIA_REC_REFNO.ToString().Contains(SearchText) ||
				 c.TARGET_WAREHOUSE_NAME.Contains(SearchText)
				  ).ToList();

			}

			lstFicheList.BindingContext = l;
			if (l != null)
			{
				int i = l.Count;
				double Total = l.Sum(g => g.NET_TOTAL);
				lblItemCount.Text = i + " Adet  -  Toplam Tutar : " + sData.convertStringFromDouble(sData.TotalDecimal(), Total);
			}
			else
			{
				lblItemCount.Text = "0 Adet  -  Toplam Tutar : 0";
			}
		}

		#endregion

		#region Responsive

		/// <summary>
		/// Both values are used as left and right padding: horizontalPadding for the fiche type row
		/// and verticalPadding for the date row. On a tablet 800 wide, these give (800-350)/2 = 225
		/// and (800-500)/2 = 150. On a phone in portrait 400 wide, they give 15% = 60 and 5% = 20;
		/// in landscape, 30% and 10%. Other idioms keep the XAML padding.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			//Available Size Controls

			double horizontalPadding = 0;
			double verticalPadding = 0;

			if (Device.Idiom == TargetIdiom.Tablet)
			{
				if (width > 500)
				{
					horizontalPadding = (width - 350) / 2;
					verticalPadding = (width - 500) / 2;
					stackFicheType.Padding = new Thickness(horizontalPadding, 15, horizontalPadding, 5);
					stackDateGroup.Padding = new Thickness(verticalPadding, 10, verticalPadding, 15);
				}
				else
				{
					verticalPadding = width * 5 / 100;
					horizontalPadding = width * 15 / 100;

					stackFicheType.Padding = new Thickness(horizontalPadding, 15, horizontalPadding, 5);
					stackDateGroup.Padding = new Thickness(verticalPadding, 10, verticalPadding, 15);
				}
			}
			else if (Device.Idiom == TargetIdiom.Phone)
			{
				if (width < height)
				{
					verticalPadding = width * 5 / 100;
					horizontalPadding = width * 15 / 100;

					stackFicheType.Padding = new Thickness(horizontalPadding, 15, horizontalPadding, 5);
					stackDateGroup.Padding = new Thickness(verticalPadding, 10, verticalPadding, 15);
				}
				else
				{
					verticalPadding = width * 10 / 100;
					horizontalPadding = width * 30 / 100;

					stackFicheType.Padding = new Thickness(horizontalPadding, 15, horizontalPadding, 5);
					stackDateGroup.Padding = new Thickness(verticalPadding, 10, verticalPadding, 15);
				}
			}


			base.OnSizeAllocated(width, height);
		}


		#endregion

		/// <summary>
		/// Sets each row's optional parts from its own fiche as the cell appears. STATUS 3 shows
		/// the transferred badge, and 1 or 2 hides it. A DOCUMENT_NUMBER of 0 hides the number row,
		/// and a non-blank TRANSFER_ERROR shows the error row.
		/// </summary>
		private void viewFicheList_Appearing(object sender, EventArgs e)
		{
			ViewCell cell = (ViewCell)sender;
			var item = cell.BindingContext as eTempStockFiche;
			if (item != null)
			{
				var stackTransferred = cell.FindByName<StackLayout>("stackTransferred");
				if (stackTransferred != null)
				{
                    // Any STATUS other than 1, 2 or 3 leaves the badge's visibility unchanged.
                    switch (item.STATUS)
                    {
						case 1:
							stackTransferred.IsVisible = false;
							break;

						case 2:
							stackTransferred.IsVisible = false;
							break;

						case 3:
							stackTransferred.IsVisible = true;
							break;
                    }
				}
				var stackDocumentNumber = cell.FindByName<StackLayout>("stackDocumentNumber");
				if (stackDocumentNumber!=null)
                {
					var lblDocumentNumber = cell.FindByName<Label>("lblDocumentNumber");
                    if (lblDocumentNumber != null)
                    {
						string DocumentNumberText = "";
						if (item.DOCUMENT_NUMBER != 0)
						{
							stackDocumentNumber.IsVisible = true;
							DocumentNumberText = "Fiş No : " + item.DOCUMENT_NUMBER.ToString();
							lblDocumentNumber.Text = DocumentNumberText;
						}
						else
						{
							lblDocumentNumber.Text = "";
							stackDocumentNumber.IsVisible = false;
						}
                    }
                }

				if (!string.IsNullOrWhiteSpace(item.TRANSFER_ERROR)) 
				{
					var stackTransferError = cell.FindByName<StackLayout>("stackTransferError");
                    if (stackTransferError != null)
                    {
						stackTransferError.IsVisible = true;
						var lblTransferError = cell.FindByName<Label>("lblTransferError");
                        if (lblTransferError != null)
                        {
							lblTransferError.Text = " HATA !. " +  item.TRANSFER_ERROR;
						}
                    }
				}
				else
				{
					var stackTransferError = cell.FindByName<StackLayout>("stackTransferError");
					if (stackTransferError != null)
					{
						stackTransferError.IsVisible = false;
					}
				}
			}



		}
	}
}
