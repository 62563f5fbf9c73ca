/*
 * Xamarin.Forms page for adding or editing one line of the active stock slip. The constructor
 * binds the given eTempStockLine, copies its amount and price into the entries and starts a
 * warehouse balance lookup without waiting for it. On save, the entry text is written back into
 * the bound line, which then goes through wStockFicheManager for validation and warnings and
 * through StockFicheLocalDB for storage before the page is popped. The _isUpdate flag is passed to
 * both of those calls and also picks the page title and the success message.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock.StockFiche
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sfItemLine : SoldaVel.Mobile.CustomControls.mCntPage
    {
        eStockCard _StockCard;
        eTempStockLine _TempLine;
        /// <summary>
        /// Selects update rather than insert behaviour in PrepareTempLineForSave and
        /// AddOrUpdateStockFicheLine, and picks the title and toast text.
        /// </summary>
        bool _isUpdate;

        public sfItemLine(eStockCard StockCard, eTempStockLine TempLine, bool isUpdate)
        {
            InitializeComponent();

            // The amount entry stays read-only until OnAppearing enables it and requests focus.
            txtLineAmount.IsEditable = false;

            _StockCard = StockCard;
            _isUpdate = isUpdate;
            _TempLine = TempLine;

            Title = "Ürün Ekle";

            // SaveLine later reads this same object back from BindingContext and changes it in
            // place, so the caller's line instance receives the edits.
            BindingContext = _TempLine;

            using (GeneralLocalDB generalLocalDB = new GeneralLocalDB())
            {
                using (StockFicheLocalDB ssflocaldb = new StockFicheLocalDB())
                {
                    Title = _isUpdate ? "Ürün Güncelle" : "Ürün Ekle";
                    // GetBalance is async void and is not awaited, so the constructor carries on
                    // and the balance label is filled in whenever the lookup finishes.
                    GetBalance(_TempLine.STOCK_CODE, _TempLine.SOURCEWAREHOUSENO);

                    imgSaveTempLine.IsVisible = true;

                    PrepareTempLineForScreen(_TempLine);

                    SetAuthorize();

                    SoldaVel.Mobile.Helper.sData.hideIndicator(indicator);
                }
            }

            // The balance panel is shown only when the user's ShowStockBalance authorization is
            // set.
            stackBalance.IsVisible = SoldaVel.Mobile.Helper.sData.ActiveUser.AuthorizationDetail.ShowStockBalance;
        }

        protected override void OnAppearing()
        {
            txtLineAmount.IsEditable = true;
            SoldaVel.Mobile.Helper.sData.hideIndicator(indicator);
            Task.Delay(50);
            txtLineAmount.Focus();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            var ff = SoldaVel.Mobile.Helper.sData.ActiveFiche;

            base.OnDisappearing();

        }

        /// <summary>
        /// Asks wStockManager for the card's balance in one warehouse, with
        /// NegativeBalanceControlType set to 0; if the result is null the label keeps its previous
        /// text.
        /// </summary>
        async void GetBalance(string StockCode, int WarehouseNumber)
        {
            using (wStockManager manager = new wStockManager())
            {
                eStockBalanceSP ebp = new eStockBalanceSP();
                ebp.StockCode = StockCode;
                ebp.WarehouseNumber = WarehouseNumber;
                ebp.NegativeBalanceControlType = 0;
                eStockBalance stockBalance = await manager.GetItemWarehouseBalance(ebp);

                if (stockBalance != null)
                {
                    lblItemBalance.Text = stockBalance.BALANCE.ToString();
                }
            }
        }

        private void SetAuthorize()
        {
            if (sData.ActiveUser != null)
            {
                var activeUserAuthorization = sData.ActiveUser.AuthorizationDetail;
                var activeUserGeneralSetting = sData.ActiveUser.GeneralSettings;
            }
        }
        /// <summary>
        /// Formats amount and price using the decimal counts from UnitDecimal and PriceDecimal, and
        /// selects the line's unit name in the picker.
        /// </summary>
        private void PrepareTempLineForScreen(eTempStockLine et)
        {
            txtLineAmount.Text = sData.convertStringFromDouble(sData.UnitDecimal(), et.AMOUNT);
            PickerUnitList.SelectedItem = et.UNIT_NAME;

            var z = sData.ActiveFiche;

            txtLinePrice.Text = sData.convertStringFromDouble(sData.PriceDecimal(), et.PRICE);
        }

        private void imgSaveTempLine_Tapped(object sender, EventArgs e)
        {
            SaveLine();
        }

        /// <summary>
        /// Hides the save button at the start so a second tap cannot begin another save; every path
        /// that stays on the page makes it visible again.
        /// </summary>
        private async void SaveLine()
        {
            imgSaveTempLine.IsVisible = false;

            eTempStockLine eTempLine = this.BindingContext as eTempStockLine;

            // A blank or whitespace-only entry is stored as 0 instead of being parsed.
            eTempLine.AMOUNT = string.IsNullOrWhiteSpace(txtLineAmount.Text) ? 0 : sData.convertDoubleFromString(txtLineAmount.Text);
            eTempLine.PRICE = string.IsNullOrWhiteSpace(txtLinePrice.Text) ? 0 : sData.convertDoubleFromString(txtLinePrice.Text);
            // Expects LINEEXP to be non-null because Length is read. A 200-character text keeps
            // its first 149 characters, while a text of 150 characters or fewer is left unchanged.
            eTempLine.LINEEXP = eTempLine.LINEEXP.Length > 150 ? eTempLine.LINEEXP.Substring(0, 149) : eTempLine.LINEEXP;
            // The line type is set to ClearStock whatever the slip's document type is.
            eTempLine.LINETYPE = (int)StockLineType.ClearStock;

            using (wStockFicheManager manager = new wStockFicheManager())
            {
                using (StockFicheLocalDB localdb = new StockFicheLocalDB())
                {
                    // A failed preparation shows the manager's message and stops before anything
                    // is written locally.
                    eOperationResult<eTempStockLine> saveOperationResult = await manager.PrepareTempLineForSave(eTempLine, _isUpdate);
                    if (!saveOperationResult.IsSucceeded)
                    {
                        imgSaveTempLine.IsVisible = true;

                        await DisplayAlert("HATA.", saveOperationResult.Message, "TAMAM");
                        return;
                    }

                    if (saveOperationResult.IsWarning)
                    {
                        // On a warning the user picks between Devam Et, which continues the save,
                        // and Vazgeç, which cancels it.
                        bool answer = await DisplayAlert("UYARI..", saveOperationResult.WarningMessage, "Devam Et", "Vazgeç");

                        if (!answer == true)
                        {
                            imgSaveTempLine.IsVisible = true;
                            return;
                        }
                    }

                    eTempStockLine savedLine = saveOperationResult.ReturnData as eTempStockLine;

                    // The out argument replaces saveOperationResult, so the check below tests the
                    // local database write and not the earlier preparation.
                    localdb.AddOrUpdateStockFicheLine(savedLine, _isUpdate, out saveOperationResult);

                    if (saveOperationResult.IsSucceeded)
                    {
                        // The page is popped first and the toast is shown after that, so the
                        // message appears over the previous page.
                        await Navigation.PopAsync(true);

                        if (_isUpdate)
                        {

                            sData.ShortMessage("Ürün başarıyla güncellendi.");
                        }
                        else
                        {
                            sData.ShortMessage("Ürün başarıyla eklendi.");

                        }
                    }
                    else
                    {
                        imgSaveTempLine.IsVisible = true;

                        await DisplayAlert("HATA.", "İşlem başarısız.Ürün eklenemedi.", "Tamam");
                    }
                }
            }
        }

        /// <summary>
        /// Does something only when the active slip's document type is ClearOut or Split; each of
        /// those branches, running on the main thread, shows and then hides the indicator inside a
        /// wStockManager scope.
        /// </summary>
        private void frameSeriLotTapped_Tapped(object sender, EventArgs e)
        {
            if (sData.ActiveFiche != null)
            {
                if (sData.ActiveFiche.DocumentType == (int)DocumentType.ClearOut)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        using (wStockManager manager = new Worker.Stock.wStockManager())
                        {
                            sData.showIndicator(indicator);
                            sData.hideIndicator(indicator);
                        }
                    });
                }
                else if (sData.ActiveFiche.DocumentType == (int)DocumentType.Split)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        using (wStockManager manager = new Worker.Stock.wStockManager())
                        {
                            sData.showIndicator(indicator);
                            sData.hideIndicator(indicator);
                        }
                    });
                }
            }
        }
    }
}
