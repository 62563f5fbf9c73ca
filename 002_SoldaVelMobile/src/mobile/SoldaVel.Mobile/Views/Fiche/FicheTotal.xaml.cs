/*
 * Code for a fiche totals page that saves the on-screen header fields of the current fiche
 * locally, sends pending fiches to the server, checks whether item lines exist, and applies one
 * VAT rate to every line. tempRecordForTotal first refreshes the date and time labels, then trims
 * the text fields and matches each picker's text against the lists the page has loaded, writes the
 * results into _Fiche, and saves it with FicheLocalDB.UpdateFiche. FicheTransfer sends customer
 * cards before any fiche, then sends each pending fiche of the same SOURCE and writes the server's
 * reply back into the local header. ListControl and isAnyLineExist both read the line list of
 * sData.ActiveFiche. imgChangeVat_Tapped recalculates every line, then the fiche totals, then
 * reloads _Fiche to show them.
 */
using SoldaVel.EntityMain.Common.Branch;
using SoldaVel.EntityMain.Common.PayPlan;
using SoldaVel.EntityMain.Common.ProjectCode;
using SoldaVel.EntityMain.Common.ResponsibilityCenter;
using SoldaVel.EntityMain.Common.TradeType;
using SoldaVel.EntityMain.Common.Warehouse;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Services.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.Worker.Fiche;
using Newtonsoft.Json;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
#pragma warning disable XW0012

namespace SoldaVel.Mobile.Views.Fiche
{
    public partial class FicheTotal : mCntPage
    {        

        /// <summary>
        /// Copies the screen state into _Fiche and saves it. When a picker's text matches no entry
        /// in its list, or the list is null, that field keeps whatever value _Fiche already had.
        /// The closing cash/bank code is the one exception, because it is cleared when the closing
        /// type is 0.
        /// </summary>
        void tempRecordForTotal()
        {            
            // Runs first, so the date and time read below are the moment of saving and not the
            // moment the page opened.
            this.UpdateDateAndTime();
            _Fiche.DATE = string.IsNullOrWhiteSpace(lblFicheDate.Text) ? "" : sData.DateStringForDatabase(lblFicheDate.Text);
            _Fiche.DELIVERYDATE = sData.DateStringForDatabase(dtDeliveryDate.Date.Date.ToString(sData.DateStringFormatForScreen()));
            // Explanation texts are cut to their first 100 characters, so a 130-character entry
            // keeps characters 0 to 99.
            _Fiche.GEN_EXPL1 = txtExp1.Text.Length > 100 ? txtExp1.Text.Substring(0, 100) : txtExp1.Text;
            _Fiche.GEN_EXPL2 = txtExp2.Text.Length > 100 ? txtExp2.Text.Substring(0, 100) : txtExp2.Text;
            _Fiche.GEN_EXPL3 = txtExp3.Text.Length > 100 ? txtExp3.Text.Substring(0, 100) : txtExp3.Text;
            _Fiche.GEN_EXPL4 = txtExp4.Text.Length > 100 ? txtExp4.Text.Substring(0, 100) : txtExp4.Text;
            _Fiche.GEN_EXPL5 = txtExp5.Text.Length > 100 ? txtExp5.Text.Substring(0, 100) : txtExp5.Text;
            // Special codes keep at most 4 characters, for example "ABCDE" becomes "ABCD".
            _Fiche.SPECODE1 = txtSpeCode1.Text.Length > 4 ? txtSpeCode1.Text.Substring(0, 4) : txtSpeCode1.Text;
            _Fiche.SPECODE2 = txtSpeCode2.Text.Length > 4 ? txtSpeCode2.Text.Substring(0, 4) : txtSpeCode2.Text;
            _Fiche.DOCUMENT_SERIAL = txtDocumentSerial.Text;
            // An empty field gives 0. Otherwise the text goes through the double conversion and
            // Convert.ToInt32 rounds the result, so a parsed 12.6 is stored as 13.
            _Fiche.DOCUMENT_NUMBER = string.IsNullOrWhiteSpace(txtDocumentNumber.Text) ? 0 : Convert.ToInt32(sData.convertDoubleFromString(txtDocumentNumber.Text));
            _Fiche.TIME = lblFicheTime.Text;
            _Fiche.VAT_RATE = string.IsNullOrWhiteSpace(txtVatRate.Text) ? 0 : sData.convertDoubleFromString(txtVatRate.Text);
            // Reset before the lookup, so a fiche with no matching plan ends with payment number 0
            // and not a plan chosen earlier.
            _Fiche.PAYMENT_NO = 0;

            string PaymentPlanText = PickerPaymentPlan.SelectedItem == null ? "" : PickerPaymentPlan.SelectedItem.ToString();
            // Plan picker items hold the code before the first '~', so "5~..." gives "5", which is
            // then compared with PAYMENTNO as text.
            string PlanCode = !string.IsNullOrWhiteSpace(PaymentPlanText) ? PaymentPlanText.Split('~')[0] : "";
            ePayPlan PaymentPlan = _PayPlanList == null ? null : _PayPlanList.FirstOrDefault(p => p.PAYMENTNO.ToString() == PlanCode);
            if (PaymentPlan != null)
            {
                _Fiche.PAYMENT_NO = PaymentPlan.PAYMENTNO;
            }

            string BranchText = PickerBranch.SelectedItem == null ? "" : PickerBranch.SelectedItem.ToString();
            // The branch is matched on its full displayed name, not on a code.
            eBranch Branch = _BranchList == null ? null : _BranchList.FirstOrDefault(z => z.NAME == BranchText);
            if (Branch != null)
            { 
                _Fiche.BRANCH_NR = Branch.NR; 
            }


            // Each value is the number before the first '-' in the item text, so an item "1-..."
            // gives 1. Neither picker is checked for null, so both must have a selection before
            // this method runs.
            _Fiche.NORMALRETURN = Convert.ToInt32(PickerNormalReturn.SelectedItem.ToString().Split('-')[0]);
            _Fiche.CLOSINGTYPE = Convert.ToInt32(PickerOpenOrClose.SelectedItem.ToString().Split('-')[0]);

            string PickerCashBankText = PickerCashBank.SelectedItem == null ? "" : PickerCashBank.SelectedItem.ToString();
            // The closing type decides which list the cash/bank picker text is searched in: 0
            // clears the code, 2 uses bank cards and 4 uses cash cards, each matched by name. Any
            // other value leaves the code as it was.
            switch (_Fiche.CLOSINGTYPE)
            {
                case 0:
                    _Fiche.CLOSING_CASHBANK_CODE = "";
                    break;
                case 2:
                    EntityMain.Bank.BankCard.eBankCard BCard = _BankCardList == null ? null : _BankCardList.FirstOrDefault(f => f.NAME == PickerCashBankText);
                    if (BCard != null) { _Fiche.CLOSING_CASHBANK_CODE = BCard.CODE; } 
                    break;
                case 4:
                    EntityMain.Cash.CashCard.eCashCard CCard = _CashCardList == null ? null : _CashCardList.FirstOrDefault(f => f.NAME == PickerCashBankText);
                    if (CCard != null) { _Fiche.CLOSING_CASHBANK_CODE = CCard.CODE; }
                    break;
            }

            string TradeTypeText = PickerTradeType.SelectedItem == null ? "" : PickerTradeType.SelectedItem.ToString();
            eTradeType TradeType = _TradeTypeList == null ? null : _TradeTypeList.FirstOrDefault(z => z.NAME == TradeTypeText);
            if (TradeType != null) 
            {
                // The trade type's CHA_TYPE goes to TRADENO and its NO goes to TRADETYPE.
                _Fiche.TRADENO = TradeType.CHA_TYPE;
                _Fiche.TRADETYPE = TradeType.NO; 
            }

            string ProjectText = PickerProject.SelectedItem == null ? "" : PickerProject.SelectedItem.ToString();
            eProjectCode Project = _ProjectCodeList == null ? null : _ProjectCodeList.FirstOrDefault(z => z.Name == ProjectText);
            if (Project != null) 
            { 
                _Fiche.PROJECT_CODE = Project.Code; 
            }
            

            string RespCenterText = PickerRespCenter.SelectedItem == null ? "" : PickerRespCenter.SelectedItem.ToString();
            eResponsibilityCenter RespCenter = _RespCenterList == null ? null : _RespCenterList.FirstOrDefault(z => z.Name == RespCenterText);
            if (RespCenter != null) 
            { 
                _Fiche.RESP_CENTER = RespCenter.Code; 
            }

            string WarehouseText = PickerWarehouse.SelectedItem == null ? "" : PickerWarehouse.SelectedItem.ToString();
            eWareHouse wHouse = _WarehouseList == null ? null : _WarehouseList.FirstOrDefault(z => z.NAME == WarehouseText);
            if (wHouse != null) 
            { 
                // Both the warehouse name and its number are stored, so the fiche carries its
                // display name as well.
                _Fiche.WAREHOUSE_NAME = wHouse.NAME;
                _Fiche.WAREHOUSE_NO = wHouse.NR;
            }

            // The label shows the code before the first '~', and only that part is matched.
            string SalesmanCode = !string.IsNullOrWhiteSpace(lblPickerSalesman.Text) ? lblPickerSalesman.Text.Split('~')[0] : "";
            // The list used depends on two flags. With PURCHASEORSALES 1, a normal fiche
            // (NORMALRETURN 0) looks in the salesman list and a return looks in the purchaseman
            // list; any other PURCHASEORSALES value swaps the two. In every case the match is
            // stored in SALESMAN_CODE.
            if (_Fiche.PURCHASEORSALES == 1)
            {
                if (_Fiche.NORMALRETURN == 0)
                {
                    eSalesman Salesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                    if (Salesman != null)
                    {
                        _Fiche.SALESMAN_CODE = Salesman.CODE;
                    }
                }
                else
                {
                    ePurchaseman Purchaseman = _PurchasemanList == null ? null : _PurchasemanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                    if (Purchaseman != null)
                    {
                        _Fiche.SALESMAN_CODE = Purchaseman.CODE;
                    }
                }
            }
            else
            {
                if (_Fiche.NORMALRETURN == 0)
                {
                    ePurchaseman Purchaseman = _PurchasemanList == null ? null : _PurchasemanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                    if (Purchaseman != null)
                    {
                        _Fiche.SALESMAN_CODE = Purchaseman.CODE;
                    }
                }
                else
                {
                    eSalesman Salesman = _SalesmanList == null ? null : _SalesmanList.FirstOrDefault(p => p.CODE == SalesmanCode);
                    if (Salesman != null)
                    {
                        _Fiche.SALESMAN_CODE = Salesman.CODE;
                    }
                }
            }

            using (FicheLocalDB fDb = new FicheLocalDB())
            {
                eOperationResult<eTempFiche> ret;
                // The outcome returned in ret is not checked here.
                fDb.UpdateFiche(_Fiche, out ret);
            }
        }

        void UpdateDateAndTime()
        {
            // Hour and minute are padded to two digits, so 7 and 5 become "07:05".
            lblFicheDate.Text = DateTime.Now.Date.ToString(sData.DateStringFormatForScreen());
            string hour = DateTime.Now.Hour.ToString().Length <= 1 ? "0" + DateTime.Now.Hour.ToString()
                                                                  : DateTime.Now.Hour.ToString();
            string minute = DateTime.Now.Minute.ToString().Length <= 1 ? "0" + DateTime.Now.Minute.ToString()
                                                                      : DateTime.Now.Minute.ToString();
            lblFicheTime.Text = hour + ":" + minute;
        }

        /// <summary>
        /// Sends pending fiches only when the app is not in local mode and the server is reachable.
        /// When the connection check fails the method ends without showing an indicator or a
        /// message.
        /// </summary>
        async System.Threading.Tasks.Task FicheTransfer()
        {
            if (sData.LocalDb != null && sData.LocalDb.UsageType == 1)
            {
                //Local Mod'da Çalışıyorsa, İnternet transferi yapma.
                return;
            }
            using (FicheLocalDB FLDB = new FicheLocalDB())
            {
                using (Worker.Customer.wCustomerManager cCard = new Worker.Customer.wCustomerManager())
                {
                    using (FicheService service = new FicheService())
                    {
                        using (wFicheManager fm = new wFicheManager())
                        {
                            if (await sData.isServerConnected())
                            {
                                sData.showIndicator(indicator);

                                // Customer cards go first, so fiches can refer to customers that
                                // already exist on the server. If this fails, no fiche is sent.
                                eOperationResult<string> result5 = await cCard.transferCustomerCard();
                                if (!result5.IsSucceeded)
                                {
                                    sData.hideIndicator(indicator);
                                    sData.ShortMessage(result5.Message);
                                    return;
                                }

                                // Every fiche waiting to be saved that shares the current fiche's
                                // SOURCE is sent, not only the current one.
                                List<FICHE> returnList = FLDB.FicheListWilBeSaved(_Fiche.SOURCE);
                                if (returnList != null && returnList.Count > 0)
                                {
                                    try
                                    {
                                        bool hasError = false;
                                        // Fiches are sent one at a time, and a failed fiche does
                                        // not stop the loop. Its error is stored and shown, and
                                        // the next fiche is tried.
                                        for (int i = 0; i < returnList.Count; i++)
                                        {
                                            FICHE Fiche = returnList[i];
                                            eOperationResult<FICHE> resultSave = await service.SaveFiche(Fiche);

                                            if (resultSave.IsSucceeded)
                                            {
                                                eOperationResult<eTempFiche> ret;
                                                eTempFiche header = Fiche.FicheHeader;
                                                // STATUS 3 marks the header as transferred. The
                                                // server's reply is read as a header so its
                                                // reference number, document number and time replace
                                                // the local ones.
                                                header.STATUS = 3;
                                                header.TRANSFER_ERROR = "";

                                                eTempFiche serverResult = JsonConvert.DeserializeObject<eTempFiche>(resultSave.ReturnData.ToString());
                                                header.DORLARIA_REC_REFNO = serverResult.DORLARIA_REC_REFNO;
                                                header.DOCUMENT_NUMBER = serverResult.DOCUMENT_NUMBER;
                                                header.TIME = serverResult.TIME;
                                                FLDB.UpdateFiche(header, out ret);
                                            }
                                            else
                                            {
                                                eOperationResult<eTempFiche> ret;
                                                eTempFiche header = Fiche.FicheHeader;
                                                // The failure message is kept on the header in
                                                // TRANSFER_ERROR, and STATUS stays unchanged.
                                                header.TRANSFER_ERROR = resultSave.Message;
                                                FLDB.UpdateFiche(header, out ret);
                                                hasError = true;
                                                sData.LongMessage("Hata ! Cari: " + Fiche.FicheHeader.CUSTOMERNAME + "\n" + resultSave.Message);
                                            }
                                        }
                                        // The summary message depends on the count. With more than
                                        // one fiche it reports full or partial success; with
                                        // exactly one it reports success or failure.
                                        if (returnList.Count > 1)
                                        {
                                            if (hasError)
                                            {
                                                sData.ShortMessage("Fiş transfer işlemi bazı fişlerin dışında tamamlandı.");
                                            }
                                            else
                                            {
                                                sData.ShortMessage("Tüm fişlerin transfer işlemi başarıyla tamamlandı.");
                                            }
                                        }
                                        else
                                        {
                                            if (hasError)
                                            {
                                                sData.ShortMessage("Fiş transferi başarısız.");
                                            }
                                            else
                                            {
                                                sData.ShortMessage("Fiş transfer işlemi başarıyla tamamlandı.");
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // An exception stops the remaining fiches. Headers already
                                        // updated in this run keep their new status or error.
                                        sData.hideIndicator(indicator);
                                        sData.ShortMessage("Fiş(ler) transfer edilemedi.");
                                    }
                                }
                                // When UpdateAfterSave is set, Customer data and then Rota data
                                // are reloaded. This also happens after failures, after an
                                // exception, or when no fiche was pending.
                                if (_Auth.UpdateAfterSave)
                                {
                                    await fm.FileTransfer(new List<string>() { "Customer" }, false);
                                    await fm.FileTransfer(new List<string>() { "Rota" }, false);
                                }

                                // Also reached after the exception path, which has already hidden
                                // the indicator once.
                                sData.hideIndicator(indicator);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the active fiche has no lines, so callers can allow a header
        /// field to change. The warning appears only when forAppearing is false, which keeps the
        /// check silent when the page appears.
        /// </summary>
        bool ListControl(bool forAppearing = false)
        {
            using (FicheLocalDB FLDB = new FicheLocalDB())
            {
                IList<eTempItemLine> Lines = FLDB.GetLineList(sData.ActiveFiche.FicheID);
                if (Lines != null && Lines.Count > 0)
                {
                    if (!forAppearing)
                    {
                        sData.ShortMessage("Listede ürün varken bu alan değiştirilemez.");
                    }

                    //Böylece döndürdüğü True/False'a bakarak izin verip vermediğini anlıyorum.
                    return false;
                }

                //İzin verildi....
                return true;
            }            
        }

        /// <summary>
        /// Runs the same line query as ListControl but returns the opposite result and shows no
        /// message.
        /// </summary>
        bool isAnyLineExist()
        {
            using (FicheLocalDB FLDB = new FicheLocalDB())
            {
                IList<eTempItemLine> Lines = FLDB.GetLineList(sData.ActiveFiche.FicheID);
                if (Lines != null && Lines.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Needs the ChangeVat permission and a confirmation from the user. It then gives every
        /// line the rate typed in txtVatRate, recomputes each line, and finally recomputes the
        /// fiche totals.
        /// </summary>
        async void imgChangeVat_Tapped(object sender, EventArgs e)
        {
            if (_Auth.ChangeVat)
            {
                using (wFicheManager dm = new wFicheManager())
                {
                    using (FicheLocalDB FLDB = new FicheLocalDB())
                    {
                        bool dscResponse = await DisplayAlert("Uyarı", "Fiş satırlarındaki tüm KDV oranları güncellenecektir. Emin misiniz?", "Evet", "Vazgeç");
                        if (dscResponse)
                        {
                            // The rate comes from the text box, not from _Fiche.VAT_RATE, so it
                            // applies even when the header has not yet been saved.
                            double vatRate = sData.convertDoubleFromString(txtVatRate.Text);
                            // Lines are looked up by _Fiche.ID, while ListControl and
                            // isAnyLineExist use sData.ActiveFiche.FicheID.
                            List<eTempItemLine> TempItemLines = FLDB.GetLineList(_Fiche.ID);
                            if (TempItemLines != null && TempItemLines.Count > 0)
                            {
                                for (int i = 0; i < TempItemLines.Count; i++)
                                {
                                    eTempItemLine Item = TempItemLines[i];
                                    Item.VAT = vatRate;
                                    // VAT is taken from the net total: a NET_TOTAL of 200 at 18
                                    // gives a VATAMNT of 36 and a LINE_TOTAL of 236.
                                    Item.VATAMNT = Item.NET_TOTAL * Item.VAT / 100;
                                    Item.LINE_TOTAL = Item.NET_TOTAL + Item.VATAMNT;
                                    eOperationResult<eTempItemLine> ret;
                                    FLDB.UpdateLine(Item, true, out ret);
                                }
                                eOperationResult<eTempFiche> result;
                                // Runs after every line is updated so the fiche totals add up the
                                // new line values. Null is passed as the discount argument.
                                FLDB.UpdateGeneralDiscountAndFicheTotal(null, out result);
                                if (result.IsSucceeded)
                                {
                                    sData.ShortMessage("KDV güncellemesi tamamlandı.");
                                }
                                // The fiche is reloaded from the database so the screen shows the
                                // recomputed totals. This happens even when the total update did
                                // not succeed.
                                _Fiche = FLDB.GetFicheLocalDB(_Fiche.SOURCE, _Fiche.ID);
                                this.showTotals(_Fiche);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without the permission only this message is shown, and no line changes.
                sData.ShortMessage("KDV oranı değiştirilemez.");
            }
        }
    }
}
