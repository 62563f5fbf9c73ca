/*
 * Code-behind for a stock search page that finds items by barcode, by camera scan, by item group
 * or by picture and then opens the screen that matches the page's mode. The integer _Source
 * carries that mode. In SetItemFromBarcode, 0 leads to a quick-entry line for the active fiche, 2
 * leads to a stock-count line, and any other value opens the item detail page. The group list and
 * picture handlers use wStockManager and StockLocalDB lookups and then push a sub-group popup, a
 * card list or a picture gallery. Each handler shows the shared busy indicator while it works and
 * clears the list selection or switch state afterwards so the same entry can be chosen again.
 */
using SoldaVel.EntityMain.Stock;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.Model.LocalDB;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.Login;
using SoldaVel.Mobile.SQLiteManager.Stock;
using SoldaVel.Mobile.Views.Camera;
using SoldaVel.Mobile.Views.Stock.Pictures;
using SoldaVel.Mobile.Views.Stock.StockDetail;
using SoldaVel.Mobile.Worker.Fiche;
using SoldaVel.Mobile.Worker.Stock;
using Plugin.SimpleAudioPlayer;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Stock
{
    public partial class SearchItem : mCntPage
    {
        /// <summary>
        /// Routes a stock card found by barcode to the screen for the current _Source and returns
        /// with nothing done when tCard is null. The quick-entry and stock-count branches call
        /// sData.hideIndicator but never show it. The detail branch calls cardDetailInfo, which
        /// shows and hides the indicator itself.
        /// </summary>
        private async void SetItemFromBarcode(eStockCard tCard)
        {
            using (wStockManager wsm = new wStockManager())
            {
                using (FicheLocalDB fm = new FicheLocalDB())
                {
                    using (StockFicheLocalDB sfdb = new StockFicheLocalDB())
                    {
                        using (wStockFicheManager sw = new wStockFicheManager())
                        {
                            using (wFicheManager wf = new wFicheManager())
                            {
                                eTempItemLine tl = null;

                                #region Stok Kartı Bulundu

                                if (tCard != null)
                                {
                                    // Mode 0 builds or reuses a line for sData.ActiveFiche. It
                                    // opens the AddQuickItem popup when Auth.AddQuickItem is set
                                    // and the full ItemLine page otherwise.
                                    if (_Source == 0)
                                    {
                                        #region Hızlı Giriş

                                        // With CombineSameCode on, a line that already holds this
                                        // card's CODE in the active fiche is reopened, and no new
                                        // line is added. The third constructor argument true marks
                                        // it as an existing line.
                                        if (sData.ActiveUser.GeneralSettings.CombineSameCode)
                                        {
                                            try
                                            {
                                                // A lookup that throws is treated as "no existing
                                                // line", so the code falls through to
                                                // PrepareTempLine and does not show an error.
                                                tl = fm.GetLine(sData.ActiveFiche.FicheID, tCard.CODE);
                                            }
                                            catch (Exception)
                                            {
                                                tl = null;
                                            }


                                            if (tl != null)
                                            {
                                                sData.hideIndicator(indicator);
                                                if (Auth.AddQuickItem)
                                                {
                                                    // The barcode field is cleared only on the popup
                                                    // path. On the ItemLine page path the scanned text
                                                    // stays in the field.
                                                    txtSearchByBarcode.Text = "";
                                                    await Navigation.PushPopupAsync(new AddQuickItem(tCard, tl, true, 0, _Source), true);
                                                }
                                                else
                                                {
                                                    await Navigation.PushAsync((new ItemLine(tCard, tl, true, 0)), true);
                                                }
                                                // Returning here keeps the existing line from also
                                                // getting a second, freshly prepared line below.
                                                return;
                                            }
                                        }

                                        eOperationResult<eTempItemLine> res;
                                        // PrepareTempLine reports failure through res. On failure
                                        // its message is shown and no line screen opens.
                                        tl = wf.PrepareTempLine(tCard, out res);
                                        if (!res.IsSucceeded)
                                        {
                                            sData.hideIndicator(indicator);
                                            await DisplayAlert("HATA", res.Message, "TAMAM");
                                            return;
                                        }
                                        sData.hideIndicator(indicator);
                                        if (Auth.AddQuickItem)
                                        {
                                            txtSearchByBarcode.Text = "";
                                            // The false argument marks this as a new line, in
                                            // contrast to the reused-line call above.
                                            await Navigation.PushPopupAsync(new AddQuickItem(tCard, tl, false, 0, _Source), true);
                                        }
                                        else
                                        {
                                            await Navigation.PushAsync(new ItemLine(tCard, tl, false, 0), true);
                                        }

                                        #endregion
                                    }
                                    else if (_Source == 2)
                                    {
                                        #region Stok Sayım

                                        eOperationResult<eTempStockLine> res = null;
                                        // For stock counting, wStockFicheManager prepares the line
                                        // and sfItemLine edits it. The indicator is hidden only
                                        // after the page push completes.
                                        var stl = sw.PrepareTempLine(tCard, false, out res);
                                        if (!res.IsSucceeded)
                                        {
                                            sData.hideIndicator(indicator);
                                            await DisplayAlert("HATA !.", res.Message, "TAMAM");
                                            return;
                                        }

                                        // Document type 50 takes its own early-return path, but
                                        // the page it opens is built with the same arguments as
                                        // the general path below.
                                        if (sData.ActiveFiche.DocumentType == 50)
                                        {
                                            await Navigation.PushAsync(new Stock.StockFiche.sfItemLine(tCard, stl, false), true);
                                            sData.hideIndicator(indicator);
                                            return;
                                        }

                                        await Navigation.PushAsync(new Stock.StockFiche.sfItemLine(tCard, stl, false), true);
                                        sData.hideIndicator(indicator);

                                        #endregion
                                    }
                                    else
                                    {
                                        #region Stok Lİstesi

                                        // The card code is passed for both parameters.
                                        // cardDetailInfo looks the item up only by its first
                                        // argument.
                                        cardDetailInfo(tCard.CODE, tCard.CODE);

                                        #endregion
                                    }
                                }

                                #endregion
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a barcode camera after checking permission and loading saved settings. Both camera
        /// controls stay disabled during the checks, so a second tap cannot start another camera at
        /// the same time.
        /// </summary>
        private async void btnSearchByCamera_Clicked(object sender, EventArgs e)
        {
            // The short delay yields once before the indicator is shown.
            await Task.Delay(10);
            sData.showIndicator(indicator);

            stackSearchByCamera.IsEnabled = false;
            btnSearchByCamera.IsEnabled = false;

            var GrantedCamera = await CheckPermission.Check<Permissions.Camera>(new Permissions.Camera());
            // A denied or unknown permission restores the controls and returns without any
            // message.
            if (GrantedCamera != PermissionStatus.Granted)
            {
                sData.hideIndicator(indicator);
                stackSearchByCamera.IsEnabled = true;
                btnSearchByCamera.IsEnabled = true;
                return;
            }

            using (PrinterManager pm = new PrinterManager())
            {
                // PrinterManager also holds the camera choice. If no settings row exists, the user
                // is told the camera settings are missing and nothing opens.
                PrinterSettings pSetting = pm.Get();
                if (pSetting == null)
                {
                    sData.hideIndicator(indicator);
                    stackSearchByCamera.IsEnabled = true;
                    btnSearchByCamera.IsEnabled = true;
                    await DisplayAlert("Hata !", "Kamera ayarları bulunamadı.", "Tamam");
                    return;
                }

                // UseOtherCamera picks the ZXingCamera popup. Otherwise CameraPage opens, with the
                // serial checkbox, the mode and a quantity.
                if (pSetting.UseOtherCamera)
                {
                    await Task.Delay(50);
                    await Navigation.PushPopupAsync(new ZXingCamera(), true);
                }
                else
                {
                    #region Sipariş hattına ürün ekliyorsa hızlı giriş miktarını bu alandaki veriler ile çalıştırıyorum.
                    await Task.Delay(20);
                    // A blank quick-amount field becomes 1, and any parsed value of zero or less
                    // is also forced to 1. For example, "0" or "-2" give 1, while "3" gives 3.
                    var qtAmount = string.IsNullOrWhiteSpace(txtQuicklyAmountCamera.Text) ? 1 : sData.convertDoubleFromString(txtQuicklyAmountCamera.Text);
                    if (qtAmount <= 0)
                        qtAmount = 1;
                    #endregion

                    await Navigation.PushPopupAsync(new CameraPage(chkSerialCamera.IsChecked.Value, _Source, qtAmount), true);
                }
            }

            // The controls are re-enabled once the popup push has been awaited.
            stackSearchByCamera.IsEnabled = true;
            btnSearchByCamera.IsEnabled = true;

            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// Gives 750 ms of success feedback with the check animation and successSound. It then
        /// hides the animation and refocuses and clears the barcode field, ready for the next scan.
        /// </summary>
        private async void OperationSuccess()
        {
            anmCheck.IsPlaying = true;
            anmCheck.IsVisible = true;
            anmCheck.Play();
            successSound.Play();

            await Task.Delay(750);

            anmCheck.Pause();
            anmCheck.IsVisible = false;
            anmCheck.IsPlaying = false;

            // Focus is set before the text is cleared, so the cursor is in an empty field when the
            // user scans again.
            txtSearchByBarcode.Focus();
            txtSearchByBarcode.Text = "";
        }

        /// <summary>
        /// Reads a sound embedded in the assembly that contains App. The resource name is
        /// "SoldaVel.Mobile.sounds." plus filename, so "beep.wav" resolves to
        /// "SoldaVel.Mobile.sounds.beep.wav". GetManifestResourceStream returns null when no
        /// resource has that name. The caller owns the returned stream.
        /// </summary>
        private Stream GetStreamFromFile(string filename)
        {
            var assembly = IntrospectionExtensions.GetTypeInfo(typeof(App)).Assembly;

            var audioFileStream = assembly.GetManifestResourceStream($"SoldaVel.Mobile.sounds." + filename);

            return audioFileStream;
        }

        /// <summary>
        /// Handles a tap on an item group. If the group has sub-groups, the ItemSubGroup popup
        /// opens with false as its last argument; the picture version of this handler passes true.
        /// Otherwise the group's stock cards are loaded and the StockCardList page opens.
        /// </summary>
        private async void lstItemGroup_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this event again. This check makes
            // that second call do nothing and lets the same group be tapped again.
            if (lstItemGroup.SelectedItem != null)
            {
                sData.showIndicator(indicator);
                // The list is disabled while the lookups run, so another selection cannot start a
                // second navigation.
                lstItemGroup.IsEnabled = false;
                eStockGroup group = lstItemGroup.SelectedItem as eStockGroup;
                #region Group Seçildi
                if (group != null)
                {
                    using (wStockManager wsm = new wStockManager())
                    {
                        #region Alt Grup Kontrol
                        var SubGroupList = wsm.stockCardSubGroupList(group.CODE);

                        if (SubGroupList != null && SubGroupList.Count > 0)
                        {
                            await Task.Delay(50);
                            await Navigation.PushPopupAsync(new ItemSubGroup(SubGroupList, group.CODE, _Source, false), true);
                        }
                        else
                        {
                            // A group with no sub-groups and no stock cards produces no message;
                            // the page just returns to idle.
                            var stockCardList = await wsm.stockCardListByGroupCode(group.CODE, "");
                            if (stockCardList != null && stockCardList.Count > 0)
                            {
                                await Navigation.PushAsync(new StockCardList(_Source, stockCardList, 0), true);
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                sData.hideIndicator(indicator);
                lstItemGroup.IsEnabled = true;
                lstItemGroup.SelectedItem = null;
            }

        }

        /// <summary>
        /// Filters the bound group list each time the search text changes. A blank search rebinds
        /// the full itemGroupList. When itemGroupList is null or empty the current binding is left
        /// as it is.
        /// </summary>
        private void txtItemGroupSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            IList<eStockGroup> myList = itemGroupList;
            if (itemGroupList != null && itemGroupList.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    // A group is kept if CODE or NAME contains the typed text under lower-casing,
                    // under upper-casing, or unchanged. Typing "ab" therefore matches a code
                    // "XAB1".
                    myList = myList.Where(c => c.CODE.ToLower().Contains(e.NewTextValue.ToLower()) || c.NAME.ToLower().Contains(e.NewTextValue.ToLower()) || c.CODE.ToUpper().Contains(e.NewTextValue.ToUpper()) || c.NAME.ToUpper().Contains(e.NewTextValue.ToUpper()) || c.CODE.Contains(e.NewTextValue) || c.NAME.Contains(e.NewTextValue)).ToList();
                }

                if (myList != null)
                {
                    // The filtered result is copied into a new list before it becomes the list's
                    // BindingContext.
                    IList<eStockGroup> dataList = (from s in myList select s).ToList();
                    lstItemGroup.BindingContext = dataList;
                }
                else
                {
                    lstItemGroup.BindingContext = myList;
                }
            }
        }

        /// <summary>
        /// Loads a stock card's detail by ItemCode and pushes pageStockDetail. A null result shows
        /// a short message and does not navigate. The indicator is hidden on both paths, but an
        /// exception from StockCardDetail would skip the hide.
        /// </summary>
        private async void cardDetailInfo(string ItemCode, string CustomerCode)
        {
            using (wStockManager wsm = new wStockManager())
            {
                sData.showIndicator(indicator);

                var sc = await wsm.StockCardDetail(ItemCode);
                if (sc != null)
                {
                    await Navigation.PushAsync(new pageStockDetail(sc));
                }
                else
                {
                    sData.ShortMessage("Ürün detay bilgisine ulaşılamadı.");
                }
                sData.hideIndicator(indicator);
            }
        }

        /// <summary>
        /// Centers the two segment containers by changing their side padding with the device type
        /// and width. The top and bottom paddings stay fixed at 15/8 and 8/15.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            double lowSize = 0;
            double highSize = 0;

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // On a tablet wider than 500, the type bar keeps about 350 of content width and
                // the card area keeps about 500. At width 800, validW = 450, lowSize = 225 and
                // highSize = 150.
                if (width > 500d)
                {
                    var validW = width - 350d;
                    lowSize = validW / 2;
                    highSize = (width - 500d) / 2;
                    segTypeContainer.Padding = new Thickness(lowSize, 15d, lowSize, 8d);
                    segCardContainer.Padding = new Thickness(highSize, 8d, highSize, 15d);
                }
                else
                {
                    // On a tablet of width 500 or less, padding is a share of the width. At width
                    // 400, lowSize = 40 (10%) and highSize = 20 (5%).
                    lowSize = width * 10d / 100;
                    highSize = width * 5d / 100;
                    segTypeContainer.Padding = new Thickness(lowSize, 15d, lowSize, 8d);
                    segCardContainer.Padding = new Thickness(highSize, 8d, highSize, 15d);
                }
            }
            else if (Device.Idiom == TargetIdiom.Phone)
            {
                // A phone in portrait gets 10% and 5% side padding, so width 360 gives 36 and 18.
                // In landscape the padding doubles to 20% and 10%, so width 720 gives 144 and 72.
                if (width < height)
                {
                    lowSize = width * 10d / 100;
                    highSize = width * 5d / 100;

                    segTypeContainer.Padding = new Thickness(lowSize, 15d, lowSize, 8d);
                    segCardContainer.Padding = new Thickness(highSize, 8d, highSize, 15d);
                }
                else
                {
                    lowSize = width * 20d / 100;
                    highSize = width * 10d / 100;

                    segTypeContainer.Padding = new Thickness(lowSize, 15d, lowSize, 8d);
                    segCardContainer.Padding = new Thickness(highSize, 8d, highSize, 15d);
                }
            }

            // Other idioms, such as desktop, leave the padding unchanged and go straight to the
            // base layout.
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Finds pictures for the code typed in txtSearchPictureByCode and shows them sorted by
        /// STOCKNAME. It calls GetPictureList with 0 here, while the group handlers below pass 1
        /// together with a group code.
        /// </summary>
        private async void btnSearchByPicture_Clicked(object sender, EventArgs e)
        {
            await Task.Delay(50);
            sData.showIndicator(indicator);

            #region Barkod da ise 
            using (var ldb = new StockLocalDB())
            {
                // An empty or null result shows "not found" and does not open the gallery.
                var pres = ldb.GetPictureList(0, txtSearchPictureByCode.Text);
                #region Barkoda gore Resimler
                if (pres != null && pres.Count > 0)
                {
                    pres = pres.OrderBy(o => o.STOCKNAME).ToList();
                    await Navigation.PushAsync(new stockPictures(_Source, pres));
                }
                #endregion
                else
                {
                    await Task.Delay(50);
                    sData.ShortMessage("Ürün resimleri bulunamadı.");
                }
            }
            #endregion
            // The code field is cleared and the indicator hidden whether or not any pictures were
            // found.
            txtSearchPictureByCode.Text = "";
            sData.hideIndicator(indicator);
        }

        /// <summary>
        /// The picture version of the group handler. Sub-groups open the ItemSubGroup popup with
        /// true as its last argument. A group with no sub-groups opens its pictures directly from
        /// StockLocalDB.
        /// </summary>
        private async void lstItemGroupForPicture_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstItemGroupForPicture.SelectedItem != null)
            {
                // The typed picture code is cleared first, so a group choice does not leave an old
                // code in the search field.
                txtSearchPictureByCode.Text = "";
                sData.showIndicator(indicator);
                lstItemGroupForPicture.IsEnabled = false;
                eStockGroup group = lstItemGroupForPicture.SelectedItem as eStockGroup;
                #region Group Seçildi
                if (group != null)
                {
                    using (wStockManager wsm = new wStockManager())
                    {
                        #region Alt Grup Kontrol
                        var SubGroupList = wsm.stockCardSubGroupList(group.CODE);

                        if (SubGroupList != null && SubGroupList.Count > 0)
                        {
                            await Task.Delay(50);
                            await Navigation.PushPopupAsync(new ItemSubGroup(SubGroupList, group.CODE, _Source, true), true);
                        }
                        else
                        {
                            using (StockLocalDB sl = new StockLocalDB())
                            {
                                var pres = sl.GetPictureList(1, group.CODE);
                                if (pres != null && pres.Count > 0)
                                {
                                    pres = pres.OrderBy(o => o.STOCKNAME).ToList();
                                    await Navigation.PushAsync(new stockPictures(_Source, pres));
                                }
                                else
                                {
                                    await Task.Delay(50);
                                    sData.ShortMessage("Ürün resimleri bulunamadı.");
                                }
                            }
                        }
                        #endregion
                    }
                }
                #endregion
                sData.hideIndicator(indicator);
                lstItemGroupForPicture.IsEnabled = true;
                // Clearing the selection raises the event again with null, and the outer check
                // ignores that second call.
                lstItemGroupForPicture.SelectedItem = null;
            }
        }

        /// <summary>
        /// Runs for a group row's switch; the row's group comes from the switch's BindingContext.
        /// Turning it on lists that group's stock cards. The switch is always turned off again,
        /// whether or not any cards are found.
        /// </summary>
        private async void rbSelect_Toggled(object sender, ToggledEventArgs e)
        {
            var sw = sender as Switch;
            if (sw != null)
            {
                #region Alt Gruplardaki Ürün Listesi
                // Setting IsToggled to false inside this handler raises Toggled again. That call
                // falls through here because the switch is off, so only switching on does any
                // work.
                if (sw.IsToggled)
                {
                    using (wStockManager wsm = new wStockManager())
                    {
                        var sgroup = sw.BindingContext as eStockGroup;
                        if (sgroup != null)
                        {
                            await Task.Delay(50);
                            sData.showIndicator(indicator);

                            var stockCardList = await wsm.stockCardListByGroupCode(sgroup.CODE, "");
                            if (stockCardList != null && stockCardList.Count > 0)
                            {
                                await Navigation.PushAsync(new StockCardList(_Source, stockCardList, 0), true);
                                sw.IsToggled = false;
                            }
                            else
                            {
                                await Task.Delay(50);
                                sw.IsToggled = false;
                                sData.ShortMessage("Bu gruba ait ürün bulunamadı.");
                            }
                            sData.hideIndicator(indicator);
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Mirrors rbSelect_Toggled for pictures. It lists the group's pictures sorted by
        /// STOCKNAME, turns the switch back off, and shows a message when none exist.
        /// </summary>
        private async void rbSelectForPicture_Toggled(object sender, ToggledEventArgs e)
        {
            var sw = sender as Switch;
            if (sw != null)
            {
                #region Alt Gruplardaki Resimli Ürün Listesi
                if (sw.IsToggled)
                {
                    using (StockLocalDB ws = new StockLocalDB())
                    {
                        var sgroup = sw.BindingContext as eStockGroup;
                        if (sgroup != null)
                        {
                            await Task.Delay(50);
                            sData.showIndicator(indicator);
                            var presList = ws.GetPictureList(1, sgroup.CODE);
                            if (presList != null && presList.Count > 0)
                            {
                                presList = presList.OrderBy(z => z.STOCKNAME).ToList();
                                await Navigation.PushAsync(new stockPictures(_Source, presList));
                                sw.IsToggled = false;
                            }
                            else
                            {
                                // The no-result path waits 500 ms before it resets the switch and
                                // shows the message. The card-list handler waits only 50 ms on its
                                // matching path.
                                await Task.Delay(500);
                                sw.IsToggled = false;
                                sData.ShortMessage("Ürün resimleri bulunamdı.");
                            }
                            sData.hideIndicator(indicator);
                        }
                    }
                }
                #endregion
            }
        }
    }
}
