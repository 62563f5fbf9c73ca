/*
 * Handles three picture actions: downloading stock pictures from the server into the local picture
 * store, pruning local pictures against the server's reference list, and deleting the local
 * picture database file. The download handler first uploads the device's current reference numbers
 * for each picture source (0, then 1). It then asks the server how many pictures that leaves for
 * this device, pages through each source in fixed-size row windows and saves every returned
 * picture locally. The prune handler refills a local table of server references before asking the
 * local store to delete unused pictures. The first two handlers keep one PictureLocalDB and one
 * StockService open for their whole run and need a server connection; the third touches only the
 * local file.
 */
using SoldaVel.EntityMain.Picture;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.SQLiteManager.Pictures;
using SoldaVel.Mobile.Services.Stock;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.DeviceInfo;
using Acr.UserDialogs;

namespace SoldaVel.Mobile.Views.Transfer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PictureProcess : mCntPage
    {
        public PictureProcess()
        {
            InitializeComponent();
            Title = "Resimler";
        }
        /// <summary>
        /// Download handler: stops with a short message when the server is unreachable, and goes on
        /// only if the user picks the accept button of the confirmation. Any exception during the
        /// transfer is caught below and shown as a long message.
        /// </summary>
        private async void TapAddUpdatePicture_Tapped(object sender, EventArgs e)
        {
            if (await sData.isServerConnected() == false)
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            if (await DisplayAlert("Uyarı", "Güncelleme işlemi başlatılacaktır.", "Tamam", "Vazgeç"))
            {
                try
                {
                    using (PictureLocalDB picture = new PictureLocalDB())
                    {
                        using (StockService service = new StockService())
                        {

                            var crossDevice = CrossDeviceInfo.Current;
                            // The same string is passed to both count queries and to every page
                            // query below.
                            string deviceID = "lorlarix" + crossDevice.Id;

                            #region Dorlaria Resim Referansları
                            // Source 0 goes first. The reference numbers already held locally for
                            // this source are sent to the server before counting. If the upload
                            // reports failure, the handler returns with no message and nothing is
                            // downloaded for either source.
                            List<string> DorlariaRefNumbers = picture.GetCurrentItemsRef(0);
                            var WriteDorlariaPictureReference = await service.SavePictureRefFromDevice(DorlariaRefNumbers, 0);
                            if (WriteDorlariaPictureReference.IsSucceeded == false)
                            {
                                return;
                            }
                            // Number of source-0 pictures the server reports for this company and
                            // device; it sizes the paging loop below.
                            int DorlariaPictureCount = await service.GetPictureCount(new eStockPictureSP()
                            {
                                Company = sData.Company,
                                PICTURESOURCE = 0,
                                DEVICE_ID = deviceID,
                            });
                            #endregion

                            #region lorlarix Resim Referansları
                            // Same upload-then-count step for source 1. A failure here returns
                            // after source 0's references were already uploaded, but still before
                            // any download.
                            List<string> lorlarixRefNumbers = picture.GetCurrentItemsRef(1);
                            var Writei2bPictureReference = await service.SavePictureRefFromDevice(lorlarixRefNumbers, 1);
                            if (Writei2bPictureReference.IsSucceeded == false)
                            {
                                return;
                            }
                            int lorlarixPictureCount = await service.GetPictureCount(new eStockPictureSP()
                            {
                                Company = sData.Company,
                                PICTURESOURCE = 1,
                                DEVICE_ID = deviceID,
                            });

                            #endregion

                            // When both counts are zero this block is skipped and the "no new
                            // picture" message is shown. Otherwise the download runs and the
                            // handler returns before that message.
                            if (DorlariaPictureCount + lorlarixPictureCount > 0)
                            {
                                // Page size comes from the active user's general settings; zero is
                                // treated as unset and falls back to 25 rows per request.
                                int PictureCnt = sData.ActiveUser.GeneralSettings.PictureCount;
                                if (PictureCnt == 0)
                                {
                                    PictureCnt = 25; 
                                }
                                
                                bool bComplete = false;
                                int TotalPictureCount = DorlariaPictureCount + lorlarixPictureCount;
                                int LoadedPictureCount = 0;

                                using (var dlg = UserDialogs.Instance.Progress("Transfer"))
                                {
                                    // The body sets bComplete to true at its end, so it runs once;
                                    // the using block disposes the progress dialog afterwards.
                                    while (bComplete == false && dlg.PercentComplete < 100)
                                    {
                                        dlg.PercentComplete = 1;
                                        dlg.Title = "Hazırlanıyor...";
                                        await Task.Delay(TimeSpan.FromMilliseconds(50));
                                        int LoopCount = 0;
                                        #region Dorlaria Resimleri Kaydet
                                        if (DorlariaPictureCount > 0)
                                        {
                                            // Page count is integer division plus one. For
                                            // example, 60 pictures with page size 25 give 3
                                            // requests for rows 1-25, 26-50 and 51-75. Exactly 50
                                            // also gives 3, and the empty third result is skipped
                                            // by the null/empty check.
                                            LoopCount = (DorlariaPictureCount / PictureCnt) + 1;
                                            int StartRowNumber = 1;
                                            int EndRowNumber = PictureCnt;
                                            // Progress share per page: with 3 pages Multiple is
                                            // 33.33…, so the bar reads 33, 67 and then 100 after
                                            // each page.
                                            decimal Multiple = (decimal)100 / LoopCount;
                                            for (int i = 0; i < LoopCount; i++)
                                            {
                                                eStockPictureSP sp = new eStockPictureSP()
                                                {
                                                    Company = sData.Company,
                                                    PICTURESOURCE = 0,
                                                    START_ROWNUMBER = StartRowNumber,
                                                    END_ROWNUMBER = EndRowNumber,
                                                    DEVICE_ID = deviceID,
                                                };
                                                List<eStockPicture> items = await service.StockPictureList(sp);
                                                if (items != null && items.Count > 0)
                                                {
                                                    // LoadedPictureCount is shared by both sources, so
                                                    // the title compares everything saved so far with
                                                    // the combined total.
                                                    LoadedPictureCount += items.Count;
                                                    for (int j = 0; j < items.Count; j++)
                                                    {
                                                        eStockPicture pic = items[j];
                                                        // Each server picture is saved together with a temp
                                                        // record whose ID, order number, source and stock
                                                        // reference are taken from it.
                                                        ePictureLocalTemp temp = new ePictureLocalTemp();
                                                        temp.ID = pic.ID;
                                                        temp.ORDERNR = pic.ORDERNR;
                                                        temp.PICTURESOURCE = pic.PICTURESOURCE;
                                                        temp.STOCKREF = pic.STOCKREF;
                                                        picture.Save(pic, temp, out eOperationResult<eStockPicture> record);
                                                    }
                                                }
                                                StartRowNumber = StartRowNumber + PictureCnt;
                                                EndRowNumber = EndRowNumber + PictureCnt;

                                                // The title shows the total first and the loaded
                                                // count second, e.g. "( 60 / 25 )" after the first
                                                // page of the example above.
                                                dlg.Title = "( " + TotalPictureCount.ToString() + " / " + LoadedPictureCount.ToString() + " )";
                                                dlg.PercentComplete = Convert.ToInt32((decimal)(i + 1) * Multiple);
                                            }
                                        }
                                        #endregion
                                        #region lorlarix Resimleri Kaydet
                                        // Source 1 pages the same way, but the names are crossed.
                                        // EndRowNumber holds the window start (from 1) and goes to
                                        // START_ROWNUMBER. StartRowNumber holds the window end
                                        // (from the page size) and goes to END_ROWNUMBER. The
                                        // windows are therefore 1..PictureCnt, then shift by
                                        // PictureCnt each step.
                                        if (lorlarixPictureCount > 0)
                                        {
                                            LoopCount = (lorlarixPictureCount / PictureCnt) + 1;
                                            int EndRowNumber = 1;
                                            int StartRowNumber = PictureCnt;
                                            // Multiple and i are recomputed for this source alone,
                                            // so the bar starts again from the low end. For
                                            // example, 10 pictures with page size 25 give one
                                            // page, Multiple 100, and 100 percent after it.
                                            decimal Multiple = (decimal)100 / LoopCount;
                                            for (int i = 0; i < LoopCount; i++)
                                            {
                                                eStockPictureSP sp = new eStockPictureSP()
                                                {
                                                    Company = sData.Company,
                                                    PICTURESOURCE = 1,
                                                    START_ROWNUMBER = EndRowNumber,
                                                    END_ROWNUMBER = StartRowNumber,
                                                    DEVICE_ID = deviceID,
                                                };
                                                List<eStockPicture> items = await service.StockPictureList(sp);
                                                if (items != null && items.Count > 0)
                                                {
                                                    LoadedPictureCount += items.Count;
                                                    for (int j = 0; j < items.Count; j++)
                                                    {
                                                        eStockPicture pic = items[j];
                                                        ePictureLocalTemp temp = new ePictureLocalTemp();
                                                        temp.ID = pic.ID;
                                                        temp.ORDERNR = pic.ORDERNR;
                                                        temp.PICTURESOURCE = pic.PICTURESOURCE;
                                                        temp.STOCKREF = pic.STOCKREF;
                                                        picture.Save(pic, temp, out eOperationResult<eStockPicture> record);
                                                    }
                                                }
                                                EndRowNumber = EndRowNumber + PictureCnt;
                                                StartRowNumber = StartRowNumber + PictureCnt;
                                                dlg.Title = "( " + TotalPictureCount.ToString() + " / " + LoadedPictureCount.ToString() + " )";
                                                dlg.PercentComplete = Convert.ToInt32((decimal)(i + 1) * Multiple);
                                            }
                                        }
                                        #endregion
                                        // Forced to 100 at the end, even if one source had no
                                        // pictures.
                                        dlg.PercentComplete = 100;
                                        bComplete = true;
                                        sData.ShortMessage("İşlem tamamlandı.");
                                    }                                    
                                }
                                // Short pause after the dialog is closed and before returning.
                                await Task.Delay(100);
                                return;
                            }
                            sData.ShortMessage("Yeni resim bulunamadı.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    sData.LongMessage(ex.Message);
                }
            }
        }    
        /// <summary>
        /// Prune handler: needs a server connection and the user's confirmation before it starts.
        /// </summary>
        private async void TapDeleteUnusedPicture_Tapped(object sender, EventArgs e)
        {
            if (await sData.isServerConnected() == false)
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }
            if (await DisplayAlert("Uyarı", "Silme işlemi başlıyor", "Devam Et", "Vazgeç"))
            {
                using (PictureLocalDB picture = new PictureLocalDB())
                {
                    using (StockService service = new StockService())
                    {
                        bool bComplete = false;
                        using (var dlg = UserDialogs.Instance.Progress("Transfer"))
                        {
                            while (bComplete == false)
                            {
                                dlg.PercentComplete = 0;
                                dlg.Title = "Hazırlanıyor...";
                                await Task.Delay(TimeSpan.FromMilliseconds(50));
                                // The server reference list is requested with an empty filter
                                // object.
                                List<ePictureServerTemp> serverRefList = await service.GetPictureRefFromServer(new eStockPictureSP());
                                // The local server-reference table is cleared and refilled only
                                // when the server returns at least one reference. On null or an
                                // empty list, the table keeps what it held before, and the
                                // deletion below runs against that.
                                if (serverRefList != null && serverRefList.Count > 0)
                                {
                                    // Clearing must succeed before refilling. On failure its
                                    // message is shown and the handler returns, and the using
                                    // blocks close the dialog and both stores.
                                    picture.DeleteAllServerRefNumber(out eOperationResult<ePictureServerTemp> result);
                                    if (result.IsSucceeded == false)
                                    {
                                        sData.LongMessage(result.Message);
                                        return;
                                    }
                                    // For example, 200 references give Multiple 0.5, so the bar
                                    // rises half a point per save and reaches 100 on the last one.
                                    // The awaited 5 ms delay yields between saves.
                                    decimal Multiple = (decimal)100 / serverRefList.Count;
                                    for (int i = 0; i < serverRefList.Count; i++)
                                    {
                                        ePictureServerTemp item = serverRefList[i];
                                        picture.SaveServerRefNumber(item, out result);
                                        dlg.PercentComplete = Convert.ToInt32((decimal)(i + 1) * Multiple);
                                        await Task.Delay(5);
                                    }
                                }
                                // Deletion runs only after the reference table has been refreshed.
                                // Only success sets the completion title; on failure the dialog
                                // just closes with no message.
                                picture.DeleteUnusedPicture(out eOperationResult<ePictureServerTemp> operationResult);
                                if (operationResult.IsSucceeded)
                                {
                                    await Task.Delay(100);
                                    dlg.PercentComplete = 100;
                                    dlg.Title = "İşlem tamamlandı.";
                                    await Task.Delay(100);
                                }
                                // Set on every path through the body, so this loop also runs once.
                                bComplete = true;
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Delete-all handler: after confirmation it removes the Picture.db3 file in the company's
        /// database folder if it exists. It makes no server check, since only the local file is
        /// touched, and it reports completion even when no file was there.
        /// </summary>
        private async void TapDeleteAllPicture_Tapped(object sender, EventArgs e)
        {
            if (await DisplayAlert("Uyarı", "Silme işlemi başlıyor.", "Devam Et", "Vazgeç"))
            {
                string path = Path.Combine(sData.CompanyDBPath(), "Picture.db3");
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                await Task.Delay(50);
                sData.ShortMessage("İşlem tamamlandı.");
            }
        }
    }
}
