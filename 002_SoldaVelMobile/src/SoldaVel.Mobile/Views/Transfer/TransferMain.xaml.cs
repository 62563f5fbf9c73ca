/*
 * Hosts the data transfer menu page. Three tap handlers push the send, receive and picture pages
 * onto the navigation stack, and a delete handler removes the company's local database files.
 * Before deleting, it reads the pending record lists from the fiche, stock fiche, collection and
 * visit stores, and if any list has records it offers to open the send page instead. Files are
 * deleted only after the first confirmation, and then only when the second prompt is declined or
 * never shown.
 */
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Visit;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Transfer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TransferMain : mCntPage
	{
		public TransferMain ()
		{ 
			InitializeComponent ();
			Title = "Veri Transferi";
		}

		private async void TapSendData_Tapped(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SendData(), true);
		}

		private async void TapReceiveData_Tapped(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new ReceiveData(), true);
		}

		private async void TapProductsPictures_Tapped(object sender, EventArgs e)
		{ 
			await Task.Delay(50);  
			await Navigation.PushAsync(new PictureProcess(), true);
		}

		/// <summary>
		/// Asks for confirmation first; declining returns without reading or touching any store.
		/// </summary>
		private async void imgDelete_Tapped(object sender, EventArgs e)
		{
			bool cevap = await DisplayAlert("Uyarı", "Firmaya ait mevcut bilgiler silinecektir. Emin misiniz ?", "Sil", "Vazgeç");
			if (cevap)
			{
				List<FICHE> CustomerOrderFicheList = null;
				List<FICHE> OrderFicheList = null;
				List<FICHE> ReceiptFicheList = null;
				List<FICHE> TempFicheList = null;
				List<STOCKFICHE> StockOrderFicheList = null;
				List<STOCKFICHE> StockReceiptFicheList = null;
				List<COLLECTION> CollectionList = null;
				List<eVisit> VisitList = null;

				const int customerOrder = 25;
				const int stockReceipt = 50;

				// The four stores are opened together and disposed right after the pending lists
				// are read, so all of them are released before the files below are deleted.
				using (FicheLocalDB ficheSqlite = new FicheLocalDB())
				{
					using (StockFicheLocalDB stockFicheSqlite = new StockFicheLocalDB())
					{
						using (CollectionLocalDB collectionSqlite = new CollectionLocalDB())
						{
							using (VisitLocalDB visitLocalDB = new VisitLocalDB())
							{
								// The integer arguments select fiche kinds as the store defines
								// them; kinds 1, 2, 3 and 5 are queried here.
								OrderFicheList = ficheSqlite.FicheListWilBeSaved(1);
								ReceiptFicheList = ficheSqlite.FicheListWilBeSaved(2);
								CustomerOrderFicheList = ficheSqlite.FicheListWilBeSaved(3);
								TempFicheList = ficheSqlite.FicheListWilBeSaved(5);

								StockOrderFicheList = stockFicheSqlite.FicheListWilBeSaved(customerOrder);
								StockReceiptFicheList = stockFicheSqlite.FicheListWilBeSaved(stockReceipt);

								CollectionList = collectionSqlite.CollectionListWilBeSaved();
								VisitList = visitLocalDB.VisitListWilBeSaved();
							}
						}
					}
				}

				// A null list counts as empty; a single pending record in any of the eight lists
				// is enough to raise the second prompt.
				if ((OrderFicheList != null && OrderFicheList.Count > 0) || (ReceiptFicheList != null && ReceiptFicheList.Count > 0) || (CustomerOrderFicheList != null && CustomerOrderFicheList.Count > 0) || (TempFicheList != null && TempFicheList.Count > 0) ||
					(StockOrderFicheList != null && StockOrderFicheList.Count > 0) || (StockReceiptFicheList != null && StockReceiptFicheList.Count > 0) || (CollectionList != null && CollectionList.Count > 0) || (VisitList != null && VisitList.Count > 0))
				{
					bool cevap1 = await DisplayAlert("Uyarı", "Transfer edilmemiş fişler mevcut. Fişleri transfer etmek ister misiniz ?", "Evet", "Vazgeç");
					// Accepting opens the send page and returns, so nothing is deleted; declining
					// falls through to deletion even though pending records remain unsent.
					if (cevap1)
					{
						await Navigation.PushAsync(new SendData());

						return;
					}
				}

				// Base names of the per-company database files; each is joined to
				// sData.CompanyDBPath() with the .db3 extension, so "Stock" becomes Stock.db3 in
				// that folder.
				List<string> dBNames = new List<string>() {
				  "Stock", "Customer", "Bank", "Cash", "Currency", "Rota", "Other", "TempFiche", "OrderDelivery", "StockFiche", "Picture", "Visit", "Collection"
				};
				foreach (var name in dBNames)
				{
					string dbPath = Path.Combine(sData.CompanyDBPath(), name + ".db3");
					// Missing files are skipped, so the loop works with any subset of these files
					// being present.
					if (System.IO.File.Exists(dbPath))
					{
						System.IO.File.Delete(dbPath);
					}
				}

				await Task.Delay(50);
				// The completion message is shown whether or not any file actually existed to
				// delete.
				Helper.sData.ShortMessage("İşlem tamamlandı.");
			}
		}
	}
}
