/*
 * Reacts to a decoded barcode on the camera popup. A non-blank result stops further decoding,
 * plays a sound and shows the text, then either closes the popup or, in serial reading mode,
 * processes the code according to _Source. For _Source 0 and 2 a fiche manager builds a line for
 * the barcode with _DefaultAmount, asks the user to confirm any warning, saves the line as an
 * insert or an update and appends its details to the label. For _Source 1 a local stock card
 * lookup opens the card details and closes the popup. Controls are disabled while this work runs,
 * and when serial reading is ticked decoding restarts after a pause.
 */
using Syncfusion.XForms.BusyIndicator;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Mim.Barcode;
using SoldaVel.Mobile.Model;
using Rg.Plugins.Popup.Extensions;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Worker.Fiche;
using Rg.Plugins.Popup.Pages;
using Syncfusion.XForms.Buttons;

namespace SoldaVel.Mobile.Views.Camera
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : PopupPage
    {
        private async void BarcodeScanner_BarcodeDecoded(object sender, BarcodeEventArgs e)
        {
            var vibrate = ExistVibrate;

            // Blank or whitespace results are ignored entirely: decoding stays on and nothing is
            // shown.
            if (!string.IsNullOrWhiteSpace(e.Barcode.Result))
            {
                // Decoding is switched off before any await, so no new decode reaches this handler
                // while the work below runs.
                barcodeScanner.BarcodeDecoder = false;
                _Barcode = e.Barcode.Result;
                barcodeSound.Play();
                SetStartStopSettings();
                lblResult.Text = e.Barcode.Result;

                if (_isSerialReading)
                {
                    DisableControls();

                    if (_Source == 0)
                    {
                        using (var fiche = new wFicheManager())
                        {
                            //Seri okuma
                            indicator.IsRunning = true;
                            // ReturnData of a successful result carries the line to save. On
                            // failure the early return skips the restart at the end, so decoding
                            // stays off after this handler returns.
                            var result = await fiche.GetSeriallyItemLine(e.Barcode.Result, _DefaultAmount);
                            if (!result.IsSucceeded)
                            {
                                indicator.IsRunning = false;
                                errorSound.Play();
                                EnableControls();

                                await DisplayAlert("Hata !", $"İşlem başarısız.\n{result.Message}", "Tamam");
                                return;
                            }

                            if (result.IsWarning)
                            {
                                indicator.IsRunning = false;
                                // With two buttons, DisplayAlert returns true only for the accept
                                // button. Choosing the cancel button clears _Barcode and abandons
                                // the save.
                                if (!await DisplayAlert("Uyarı", $"{result.WarningMessage}", "Devam Et", "Vazgeç"))
                                {
                                    EnableControls();
                                    _Barcode = "";
                                    return;
                                }
                            }

                            var tempDocumentLine = result.ReturnData as eTempItemLine;
                            // An ID of zero marks a line not yet stored, so SaveSeriallyRecord
                            // gets false and inserts it. Any other ID, such as 15, makes it an
                            // update of that record.
                            var isUpdate = tempDocumentLine.ID != 0 ? true : false;
                            result = await fiche.SaveSeriallyRecord(tempDocumentLine, isUpdate);
                            if (!result.IsSucceeded)
                            {
                                indicator.IsRunning = false;
                                EnableControls();
                                errorSound.Play();
                                _Barcode = "";

                                await DisplayAlert("Hata !", $"İşlem başarısız.\n{result.Message}", "Tamam");
                                return;
                            }

                            indicator.IsRunning = false;
                            OperationSuccess();

                            // The stock name goes on a new line under the barcode text set
                            // earlier.
                            lblResult.Text = lblResult.Text + "\n" + tempDocumentLine.STOCK_NAME;
                            indicator.IsRunning = false;
                        }
                    }
                    else if (_Source == 2)
                    {
                        // Follows the same fetch, confirm and save sequence with the stock fiche
                        // manager and eTempStockLine, and also writes the line's amount to the
                        // label.
                        using (var fiche = new wStockFicheManager())
                        {
                            indicator.IsRunning = true;
                            var result = await fiche.GetSeriallyItemLine(e.Barcode.Result, _DefaultAmount);
                            if (!result.IsSucceeded)
                            {
                                indicator.IsRunning = false;
                                errorSound.Play();
                                EnableControls();

                                await DisplayAlert("Hata !", $"İşlem başarısız.\n{result.Message}", "Tamam");
                                return;
                            }

                            if (result.IsWarning)
                            {
                                indicator.IsRunning = false;
                                if (!await DisplayAlert("Uyarı", $"{result.WarningMessage}", "Devam Et", "Vazgeç"))
                                {
                                    EnableControls();
                                    _Barcode = "";
                                    return;
                                }
                            }

                            var tempDocumentLine = result.ReturnData as eTempStockLine;
                            var isUpdate = tempDocumentLine.ID != 0 ? true : false;
                            result = await fiche.SaveSeriallyRecord(tempDocumentLine, isUpdate);
                            if (!result.IsSucceeded)
                            {
                                indicator.IsRunning = false;
                                EnableControls();
                                errorSound.Play();
                                _Barcode = "";

                                await DisplayAlert("Hata !", $"İşlem başarısız.\n{result.Message}", "Tamam");
                                return;
                            }

                            indicator.IsRunning = false;
                            OperationSuccess();

                            lblResult.Text = lblResult.Text + "\n" + tempDocumentLine.STOCK_NAME;
                            lblResult.Text = lblResult.Text + "\n" + tempDocumentLine.AMOUNT + "  /  " + tempDocumentLine.AMOUNT;
                            indicator.IsRunning = false;
                        }
                    }
                    else if (_Source == 1)
                    {
                        using (var stockManager = new wFicheManager())
                        {
                            using (var db = new StockLocalDB())
                            {
                                // If no local stock card matches the barcode, nothing happens here
                                // and the flow falls through to re-enable the controls.
                                var tempStockCard = await db.GetStockCardByBarcode(e.Barcode.Result);

                                if (tempStockCard != null)
                                {
                                    stockManager.cardDetailInfo(null, Navigation, tempStockCard.CODE);
                                    // The handler is unsubscribed and the scanner disabled before
                                    // the popup is popped, with a 50 ms wait in between.
                                    barcodeScanner.BarcodeDecoded -= BarcodeScanner_BarcodeDecoded;
                                    disableScanner(this);

                                    await Task.Delay(50);
                                    await Navigation.PopPopupAsync(true);
                                }
                            }
                        }
                    }

                    // Reached after every branch that did not return early, including a _Source
                    // value matching none of the branches above.
                    EnableControls();

                    // When continuous serial reading is ticked, the handler waits 500 ms, turns
                    // decoding back on and calls imgScanBarcode_Tapped to resume scanning.
                    if (chkSerialRead.IsChecked.Value)
                    {
                        await Task.Delay(500);
                        barcodeScanner.BarcodeDecoder = true;
                        imgScanBarcode_Tapped();
                    }
                }
                else
                {
                    // Outside serial mode a single successful read closes the popup, and _Barcode
                    // keeps the value set above.
                    barcodeScanner.BarcodeDecoded -= BarcodeScanner_BarcodeDecoded;
                    disableScanner(this);
                    await Task.Delay(50);
                    await Navigation.PopPopupAsync(true);
                }
            }
        }
    }
}
