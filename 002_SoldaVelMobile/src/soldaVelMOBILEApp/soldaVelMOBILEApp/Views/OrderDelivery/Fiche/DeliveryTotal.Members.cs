/*
 * Totals tab of a delivery fiche: it loads warehouse and salesman lists once, refills its fields
 * from the local database each time it appears, and saves or deletes the active fiche. Saving
 * checks the order and asks for confirmation. It then sets source, document type and shipping
 * state for an invoice or a waybill, writes lines and header locally, transfers the fiche and
 * leaves the page. sData.ActiveFiche names the fiche to load and is cleared after a successful
 * save or delete.
 */
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryTotal
    {
        /// <summary>
        /// Reloaded in OnAppearing and null until a fiche has loaded; the save and delete handlers
        /// stop when it is null.
        /// </summary>
        eTempFiche _Fiche;
        List<eWareHouse> _WarehouseList;
        List<eSalesman> _SalesmanList;
        eAuthorization _Auth;

        /// <summary>
        /// Warehouses are limited to the user's branch, and only their names go into the picker, so
        /// OnAppearing selects a warehouse by name.
        /// </summary>
        public DeliveryTotal()
        {
            InitializeComponent();
            IconImageSource = "totalFiche.png";
            Title = "Toplam";
            _Auth = sData.ActiveUser.AuthorizationDetail;
            using (GeneralLocalDB GeneralDB = new GeneralLocalDB())
            {
                _WarehouseList = GeneralDB.GetWareHouseList(sData.ActiveUser.UserDetail.Branch.NR);
                _SalesmanList = GeneralDB.GetSalesmanList();
            }
            if (_WarehouseList != null)
                foreach (eWareHouse item in _WarehouseList)
                    PickerWarehouse.Items.Add(item.NAME);
            sData.hideIndicator(indicator);
        }

        protected override void OnAppearing()
        {
            // When no active fiche is set, _Fiche keeps whatever was loaded before.
            if (sData.ActiveFiche != null)
            {
                using (OrderDeliveryLocalDB fLocalDb = new OrderDeliveryLocalDB())
                    _Fiche = fLocalDb.GetFicheLocalDB(sData.ActiveFiche.FicheID);
            }
            if (_Fiche != null)
            {
                UpdateDateAndTime();
                PickerWarehouse.SelectedItem = _Fiche.WAREHOUSE_NAME;
                eSalesman Salesman = _SalesmanList?.FirstOrDefault(s => s.CODE == _Fiche.SALESMAN_CODE);
                // Uses CODE~DEFINITION_, the same text as the action sheet entries; a code that is
                // not in the list is shown alone.
                lblPickerSalesman.Text = Salesman == null ? _Fiche.SALESMAN_CODE : Salesman.CODE + "~" + Salesman.DEFINITION_;
                txtDocumentSerial.Text = _Fiche.DOCUMENT_SERIAL ?? "";
                // A document number of 0 shows as an empty box.
                txtDocumentNumber.Text = _Fiche.DOCUMENT_NUMBER == 0 ? "" : _Fiche.DOCUMENT_NUMBER.ToString();
                txtSpeCode1.Text = _Fiche.SPECODE1 ?? "";
                txtSpeCode2.Text = _Fiche.SPECODE2 ?? "";
                txtExp1.Text = _Fiche.GEN_EXPL1 ?? "";
                txtExp2.Text = _Fiche.GEN_EXPL2 ?? "";
                txtExp3.Text = _Fiche.GEN_EXPL3 ?? "";
                txtExp4.Text = _Fiche.GEN_EXPL4 ?? "";
                txtExp5.Text = _Fiche.GEN_EXPL5 ?? "";
            }
            base.OnAppearing();
        }

        async void lblPickerSalesman_Tapped(object sender, EventArgs e)
        {
            if (_SalesmanList == null || _SalesmanList.Count == 0)
                return;
            // A null or blank answer and the Vazgeç cancel text all leave the label unchanged.
            string Selection = await DisplayActionSheet("Satış Elemanı", "Vazgeç", null, _SalesmanList.Select(s => s.CODE + "~" + s.DEFINITION_).ToArray());
            if (!string.IsNullOrWhiteSpace(Selection) && Selection != "Vazgeç")
                lblPickerSalesman.Text = Selection;
        }

        void imgSaveInvoice_Tapped(object sender, EventArgs e)
        {
            SaveDelivery(true);
        }

        void imgSaveWaybill_Tapped(object sender, EventArgs e)
        {
            SaveDelivery(false);
        }

        /// <summary>
        /// OrderControl returning false or a declined confirmation stops the save before anything
        /// is written.
        /// </summary>
        async void SaveDelivery(bool AsInvoice)
        {
            if (_Fiche == null)
            {
                sData.ShortMessage("Fiş bilgisine ulaşılamadı.");
                return;
            }
            if (!await OrderControl())
                return;
            string Question = AsInvoice ? "Teslimat faturalanarak kaydedilecektir." : "Teslimat irsaliyelenerek kaydedilecektir.";
            if (!await DisplayAlert("BİLGİ.", Question + "\nKayıt sonrası fiş ile ilgili herhangi bir düzenleme yapamayacaksınız. Devam edilsin mi?", "Kaydet", "Vazgeç"))
                return;

            sData.showIndicator(indicator);
            tempRecordForTotal();
            using (OrderDeliveryLocalDB fLocalDb = new OrderDeliveryLocalDB())
            {
                bool Sales = _Fiche.PURCHASEORSALES == (int)ePurhaseOrSales.Sales;
                _Fiche.SOURCE = AsInvoice ? (int)eFicheSource.Fiche : (int)eFicheSource.Waybill;
                // Document type by mode: an invoice gives 63 for sales and 0 otherwise, a waybill
                // gives 1 for sales and 13 otherwise; for example, a sales waybill is 1.
                _Fiche.DOCUMENTTYPE = AsInvoice ? (Sales ? 63 : 0) : (Sales ? 1 : 13);
                _Fiche.SHIPPED_TYPE = AsInvoice ? (int)eFicheShippedType.Shipped : (int)eFicheShippedType.notShipped;

                // Lines are rewritten with the new header only when the fiche has lines; a fiche
                // without lines goes straight to SaveFiche.
                FICHE Delivery = fLocalDb.GetFICHEForSave(_Fiche.ID);
                if (Delivery.FicheLines != null && Delivery.FicheLines.Count > 0)
                {
                    Delivery.FicheHeader = _Fiche;
                    fLocalDb.UpdateItemListAndFiche(Delivery, out eOperationResult<eTempFiche> TotalResult);
                }

                fLocalDb.SaveFiche(_Fiche, out eOperationResult<eTempFiche> SaveResult);
                // On failure the indicator is hidden and the page stays with ActiveFiche still
                // set, so the save can be tried again.
                if (!SaveResult.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("Hata !", SaveResult.Message, "Tamam");
                    return;
                }
            }
            sData.ShortMessage("Teslimat fişi kaydedildi.");
            // FicheTransfer runs only after a successful local save; ActiveFiche is cleared
            // afterwards so the saved fiche is not loaded again.
            await FicheTransfer();
            sData.ActiveFiche = null;
            sData.hideIndicator(indicator);
            await Navigation.PopAsync(true);
        }

        /// <summary>
        /// A failed delete keeps ActiveFiche and the page; success clears ActiveFiche and leaves
        /// the page.
        /// </summary>
        async void imgDeleteTempFiche_Tapped(object sender, EventArgs e)
        {
            if (_Fiche == null)
                return;
            if (!await DisplayAlert("Uyarı", "Teslimat fişi silinecektir. Emin misiniz?", "Sil", "Vazgeç"))
                return;
            using (OrderDeliveryLocalDB fLocalDb = new OrderDeliveryLocalDB())
            {
                fLocalDb.DeleteFiche(_Fiche, out eOperationResult<eTempFiche> Result);
                if (!Result.IsSucceeded)
                {
                    sData.LongMessage(Result.Message);
                    return;
                }
            }
            sData.ActiveFiche = null;
            sData.ShortMessage("Fiş başarıyla silindi.");
            await Navigation.PopAsync(true);
        }
    }
}
