/*
 * Lists the collection and payment fiches for one status and acts on them. GetCollectionList reads
 * the records in the date range from the local database. For every list except the unsent one, it
 * replaces them with the server's list when the server answers, carrying local IDs across by GUID.
 * TextChanged then filters _List and shows the count and total. Tapping a row opens an action
 * sheet whose choices depend on the status and on whether the record has a local ID.
 */
using Newtonsoft.Json;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Collection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Collection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollectionList : mCntPage
    {
        /// <summary>
        /// Compared with eCollectionStatus.GÖNDERİLECEK (1) to choose the title, the data source
        /// and the actions offered.
        /// </summary>
        readonly int _Status;
        List<COLLECTION> _List;
        /// <summary>
        /// Stays false until OnAppearing, so date changes made in the constructor cannot start a
        /// load before the page is shown.
        /// </summary>
        bool _Loaded;

        public CollectionList(int Status)
        {
            _Status = Status;
            InitializeComponent();
            Title = Status == (int)eCollectionStatus.GÖNDERİLECEK ? "Transfer Edilmeyen Tahsilatlar" : "Tahsilat / Ödeme Listesi";
            dtBeginDate.Date = DateTime.Now.Date.AddDays(-30);
            dtEndDate.Date = DateTime.Now.Date;
            sData.hideIndicator(indicator);
        }

        protected override void OnAppearing()
        {
            // The list reloads on every appearance, so returning from the edit or print page shows
            // current data.
            _Loaded = true;
            GetCollectionList();
            base.OnAppearing();
        }

        async void GetCollectionList()
        {
            if (!_Loaded)
                return;
            eCollectionSP Parameters = new eCollectionSP
            {
                BeginDate = dtBeginDate.Date.ToString(sData.DateStringFormatForDatabase()),
                EndDate = dtEndDate.Date.ToString(sData.DateStringFormatForDatabase()),
                Status = _Status
            };
            using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
                _List = CollectionLDB.GetCollectionList(Parameters) ?? new List<COLLECTION>();
            // The unsent list (status 1) always comes from local records only. Other statuses try
            // the server and keep the local records if it is unreachable.
            if (_Status != (int)eCollectionStatus.GÖNDERİLECEK && await sData.isServerConnected())
            {
                sData.showIndicator(indicator);
                Parameters.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
                Parameters.CollectionType = -1;
                using (FicheService FicheSRV = new FicheService())
                {
                    var Result = await FicheSRV.CollectionList(Parameters);
                    // On success the server list replaces the local one, so local records the
                    // server doesn't return drop out of view. On failure the message is shown and
                    // the local list stays.
                    if (Result.IsSucceeded)
                    {
                        var Local = _List;
                        _List = JsonConvert.DeserializeObject<List<COLLECTION>>(Result.ReturnData.ToString()) ?? new List<COLLECTION>();
                        // Each server record takes the ID of the local record with the same
                        // non-empty GUID, or 0 if none matches. For example, GUID 'g1' matching
                        // local ID 7 gets 7, and an unmatched record gets 0.
                        foreach (var c in _List)
                            c.FicheHeader.ID = Local.FirstOrDefault(l => l.FicheHeader.GUID != "" && l.FicheHeader.GUID == c.FicheHeader.GUID)?.FicheHeader.ID ?? 0;
                    }
                    else
                        sData.ShortMessage(Result.Message);
                }
                sData.hideIndicator(indicator);
            }
            TextChanged();
        }

        void TextChanged()
        {
            var List = _List ?? new List<COLLECTION>();
            string SearchText = txtSearchBar.Text;
            // Search is a case-insensitive substring match on customer name or code, with null
            // fields read as empty; blank text shows every row.
            if (!string.IsNullOrWhiteSpace(SearchText))
                List = List.Where(c => (c.FicheHeader.CUSTOMER_NAME ?? "").ToUpper().Contains(SearchText.ToUpper())
                                    || (c.FicheHeader.CUSTOMER_CODE ?? "").ToUpper().Contains(SearchText.ToUpper())).ToList();
            lstCollectionList.ItemsSource = List;
            // Count and total follow the filtered rows, and the total uses sData.TotalDecimal()
            // decimals. For example, visible rows of 100 and 50.5 show '2 Adet' and a total of
            // 150.5.
            lblItemCount.Text = List.Count + " Adet  -  Toplam Tutar : " + sData.convertStringFromDouble(sData.TotalDecimal(), List.Sum(s => s.FicheHeader.GENERAL_TOTAL));
        }

        void dtDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            GetCollectionList();
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextChanged();
        }

        async void lstCollectionList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            COLLECTION Collection = lstCollectionList.SelectedItem as COLLECTION;
            if (Collection == null)
                return;
            // Clearing the selection lets the same row be tapped again. It also raises this
            // handler once more, and the null check above ends that call.
            lstCollectionList.SelectedItem = null;

            // The unsent list offers edit, inspect, print, send and delete. Other lists offer
            // inspect and print when the record has a local ID, otherwise inspect alone.
            string[] Actions = _Status == (int)eCollectionStatus.GÖNDERİLECEK ? new[] { "Düzenle", "İncele", "Yazdır", "Gönder", "Sil" } : Collection.FicheHeader.ID > 0 ? new[] { "İncele", "Yazdır" } : new[] { "İncele" };
            string Selection = await DisplayActionSheet("Seçim", "Vazgeç", null, Actions);
            switch (Selection)
            {
                case "Düzenle":
                    using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
                    {
                        // If the local database reports an active collection fiche, the user is
                        // warned and this record's status is left unchanged.
                        eCollectionFiche Active = CollectionLDB.GetActiveFiche();
                        if (Active != null)
                            await DisplayAlert("Uyarı !", Active.COLLECTION_HEADER + " fişi bulundu. Öncelikle bu fişi tamamlayın.", "Tamam");
                        else
                        {
                            // Otherwise the record goes back to BEKLİYOR (0) in the local database
                            // before editing.
                            Collection.FicheHeader.STATUS = (int)eCollectionStatus.BEKLİYOR;
                            CollectionLDB.Update(Collection.FicheHeader);
                        }
                    }
                    // pageCollection opens in both branches, given the record's COLLECTIONTYPE.
                    await Navigation.PushAsync(new pageCollection(null, Collection.FicheHeader.COLLECTIONTYPE));
                    break;
                case "İncele":
                    // Builds one text line per fiche line: process type, card name, check or bond
                    // number, and the amount to two decimals. A null FicheLines leaves only the
                    // total.
                    string Detail = string.Join("\n", (Collection.FicheLines ?? new List<eCollectionFicheLine>())
                        .Select(l => l.PROCESSTYPENAME + " " + l.CARD_NAME + " " + l.CHECK_BOND_NUMBER + " : " + sData.convertStringFromDouble("N2", l.TOTAL)));
                    await DisplayAlert(Collection.FicheHeader.CUSTOMER_NAME, Detail + "\nToplam : " + sData.convertStringFromDouble("N2", Collection.FicheHeader.GENERAL_TOTAL), "Tamam");
                    break;
                case "Yazdır":
                    await Navigation.PushAsync(new PrintCollection(Collection.FicheHeader));
                    break;
                case "Gönder":
                    // Reloads so the status change made by SendCollection shows.
                    await SendCollection(Collection);
                    GetCollectionList();
                    break;
                case "Sil":
                    if (await DisplayAlert("Uyarı", "Tahsilat fişi silinecektir. Emin misiniz ?", "Sil", "Vazgeç"))
                    {
                        using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
                        {
                            // Delete reports its outcome through the out result; the list reloads
                            // after the message either way.
                            CollectionLDB.Delete(Collection.FicheHeader, out eOperationResult<eCollectionFiche> Result);
                            sData.ShortMessage(Result.IsSucceeded ? "Fiş başarıyla silindi." : Result.Message);
                        }
                        GetCollectionList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Sends one record and writes the outcome back to the local database. Without a server
        /// connection it stops before the indicator appears. On success, STATUS becomes GÖNDERİLDİ
        /// (2), the transfer error is cleared, and the server's reference and document numbers are
        /// copied in. On failure only TRANSFER_ERROR changes, so the record keeps its status and
        /// can be sent again.
        /// </summary>
        async Task SendCollection(COLLECTION Collection)
        {
            if (!await sData.isServerConnected())
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            sData.showIndicator(indicator);
            using (FicheService FicheSRV = new FicheService())
            using (CollectionLocalDB CollectionLDB = new CollectionLocalDB())
            {
                var SaveResult = await FicheSRV.SaveCollection(Collection);
                eCollectionFiche Header = Collection.FicheHeader;
                if (SaveResult.IsSucceeded)
                {
                    eCollectionFiche Saved = JsonConvert.DeserializeObject<eCollectionFiche>(SaveResult.ReturnData.ToString());
                    Header.STATUS = (int)eCollectionStatus.GÖNDERİLDİ;
                    Header.TRANSFER_ERROR = "";
                    Header.MIKROREC_REFNO = Saved.MIKROREC_REFNO;
                    Header.DOCUMENT_NUMBER = Saved.DOCUMENT_NUMBER;
                    sData.ShortMessage("Tahsilat transfer işlemi başarıyla tamamlandı.");
                }
                else
                {
                    Header.TRANSFER_ERROR = SaveResult.Message;
                    sData.LongMessage("HATA !." + "CARİ : " + Header.CUSTOMER_NAME + "\n" + SaveResult.Message);
                }
                CollectionLDB.Update(Header);
            }
            sData.hideIndicator(indicator);
        }
    }
}
