/*
 * Builds print data for a collection receipt from the local database and shares it as a PDF file.
 * getLocalPrintData checks the picker selections needed by the requested mode (printing, file
 * share, or mail), then combines a header from Header and line items from Lines into a one-item
 * report list with matching report parameters. btnShareDocument_Clicked checks storage permissions
 * and the server connection and asks for the file-share variant, then downloads the report file
 * into the share folder and opens the share dialog. The page's pickers, printer list, copy-count
 * box, activity indicator and _CollectionFiche field are the shared state read along the way.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Printer.Objects.Local;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Report.Collection;
using SoldaVel.EntityMain.User;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.ShareDialog;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Customer;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.SQLiteManager.lorlarix;
using SoldaVel.Mobile.Worker.Reports;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Collection
{
    public partial class PrintCollection : mCntPage
    {
        /// <summary>
        /// Returns the print payload and reports the outcome through Result, which is set on every
        /// return path; on any failure the return value is null and Result carries the message to
        /// show. Printing takes priority over FileShare when both flags are true, and passing
        /// neither selects the mail path.
        /// </summary>
        private eCollectionPrint getLocalPrintData(eCollectionFiche Fiche, bool Printing, bool FileShare, out eOperationResult<eCollectionPrint> Result)
        {
            eCollectionPrint Data = null;

            if (Fiche == null)
                Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Yazdırılacak tahsilat bilgisine ulaşılamadı.");


            using (CollectionLocalDB CollectionLocalDB = new CollectionLocalDB())
            using (lorlarixLocalDB LORLARIXLocalDB = new lorlarixLocalDB())
            {
                // A null fiche ends here with a failure result and no data, before any picker or
                // database work.
                if (Fiche == null)
                {
                    Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Tahsilat kalemlerine ulaşılamadı...");
                    return null;
                }

                // A missing picker selection becomes an empty string, so the whitespace checks
                // below treat "nothing selected" the same as a blank entry.
                string LocalDesignText = PickerLocalDesignList.SelectedItem == null ? "" : PickerLocalDesignList.SelectedItem.ToString();
                string LocalPrinterText = PickerLocalPrinterList.SelectedItem == null ? string.Empty : PickerLocalPrinterList.SelectedItem.ToString();
                string MailDesignText = PickerMailDesignList.SelectedItem == null ? "" : PickerMailDesignList.SelectedItem.ToString();

                // Each mode validates only what it later uses: printing needs a local design and a
                // printer, file share needs a local design only, and mail needs a mail design
                // only.
                if (Printing)
                {
                    if (string.IsNullOrWhiteSpace(LocalDesignText))
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Dizayn seçimi yapınız.");
                        return null;
                    }

                    if (string.IsNullOrWhiteSpace(LocalPrinterText))
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Yazıcı seçimi yapınız.");
                        return null;
                    }
                }
                else if (FileShare)
                {
                    if (string.IsNullOrWhiteSpace(LocalDesignText))
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Dizayn seçimi yapınız.");
                        return null;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(MailDesignText))
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Dizayn seçimi yapınız.");
                        return null;
                    }
                }

                Data = new eCollectionPrint();
                eCollectionPrintReport ReportItem = new eCollectionPrintReport();
                // Header can return null when no customer card matches the fiche's customer code,
                // and Lines returns null when the fiche has no lines, so the report item may carry
                // null parts.
                ReportItem.FisBaslik = Header(Fiche);
                ReportItem.Hareketler = Lines(Fiche.ID);

                // The report is always a one-item list wrapping this single fiche.
                List<eCollectionPrintReport> Report = new List<eCollectionPrintReport>();
                Report.Add(ReportItem);

                eReportParameter ReportParam = new eReportParameter();
                if (Printing)
                {
                    ReportParam.DesignName = LocalDesignText;
                    // The printer is looked up by its displayed name and the first match wins; its
                    // PrinterPath, not the display name, is what goes into PrinterName.
                    ePrinter Printer = LocalPrinterList.FirstOrDefault(p => p.PrinterName == LocalPrinterText);
                    if (Printer == null)
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Printer bulunamadı.");
                        return null;
                    }

                    ReportParam.PrinterName = Printer.PrinterPath;

                    try
                    {
                        // A blank box means one copy. Text that Convert.ToInt32 cannot parse, such
                        // as "abc" or a value beyond the int range, throws and falls back to 1
                        // with the box reset; values like "0" or "-2" parse and are kept as they
                        // are.
                        ReportParam.PrinterCount = string.IsNullOrWhiteSpace(txtPrinterCount.Text) ? 1 : Convert.ToInt32(txtPrinterCount.Text);
                    }
                    catch (Exception)
                    {
                        ReportParam.PrinterCount = 1;
                        txtPrinterCount.Text = "1";
                    }
                }
                else if (FileShare)
                {
                    try
                    {
                        // The report name is the design text up to its first dot, e.g.
                        // "Receipt.v2.x" gives "Receipt". The title is chosen from the page's
                        // _CollectionFiche, not the Fiche argument: COLLECTIONTYPE 0 gives the
                        // payment receipt title and any other value gives the collection receipt
                        // title.
                        ReportParam.ReportName = LocalDesignText.Split('.')[0];
                        ReportParam.DesignName = ReportParam.ReportName;
                        ReportParam.ReportHeader = _CollectionFiche.COLLECTIONTYPE == 0 ? "Ödeme Makbuzu" : "Tahsilat Makbuzu";
                    }
                    catch (Exception)
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Dizayn dosyası doğru formatta değil.");
                        return null;
                    }
                }
                else
                {
                    try
                    {
                        // The same naming rule as the file-share path, but it is applied to the
                        // mail design picker instead of the local one.
                        ReportParam.ReportName = MailDesignText.Split('.')[0];
                        ReportParam.DesignName = ReportParam.ReportName;
                        ReportParam.ReportHeader = _CollectionFiche.COLLECTIONTYPE == 0 ? "Ödeme Makbuzu" : "Tahsilat Makbuzu";
                    }
                    catch (Exception)
                    {
                        Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Failed, "", "Dizayn dosyası doğru formatta değil.");
                        return null;
                    }
                }

                Data.Collection = Report;
                Data.Parameters = ReportParam;
            }


            // This point is reached only after every mode check has passed, and the same object is
            // both returned and stored in ReturnData.
            Result = new eOperationResult<eCollectionPrint>(eOperationResultType.Succeeded, "", "Yazdırma verileri hazırlandı..");
            Result.ReturnData = Data;

            return Data;
        }

        /// <summary>
        /// Fills the receipt header from the customer card, its first address, the fiche's own
        /// fields and the salesman record. Returns null when the customer card is not found.
        /// </summary>
        private eCollectionHeader Header(eCollectionFiche Fiche)
        {
            using (GeneralLocalDB GeneralDB = new GeneralLocalDB())
            using (CustomerLocalDB CustomerDB = new CustomerLocalDB())
            {
                eCollectionHeader Header = null;
                eCustomerCardDefination CardDefination = null;
                eCustomerAddress CardAddress = null;

                eCustomerCard Card = CustomerDB.customerCardDetail(Fiche.CUSTOMER_CODE);
                if (Card != null)
                {
                    Header = new eCollectionHeader();

                    // Only the first address in the customer's list is used; Adres3 is always left
                    // blank.
                    var CardListAddress = CustomerDB.customerAddressList(Fiche.CUSTOMER_CODE);
                    if (CardListAddress != null && CardListAddress.Count > 0)
                    {
                        CardAddress = CardListAddress[0];
                        if (CardAddress != null)
                        {
                            Header.Adres1 = CardAddress.ADDR1;
                            Header.Adres2 = CardAddress.ADDR2;
                            Header.Adres3 = string.Empty;
                            Header.IL = CardAddress.CITY;
                            Header.Ilce = CardAddress.TOWN;
                            Header.Ulke = CardAddress.COUNTRY;
                        }
                    }

                    CardDefination = Card.CardDefination;

                    Header.Aciklama1 = Fiche.GEN_EXPL1;
                    Header.Aciklama2 = Fiche.GEN_EXPL2;
                    Header.Aciklama3 = Fiche.GEN_EXPL3;
                    Header.Aciklama4 = Fiche.GEN_EXPL4;
                    Header.Aciklama5 = Fiche.GEN_EXPL5;

                    Header.CariKodu = Fiche.CUSTOMER_CODE;
                    Header.CariUnvan = Fiche.CUSTOMER_NAME;
                    Header.EvrakSeri = Fiche.DOCUMENT_SERIAL;
                    Header.EvrakNo = Fiche.DOCUMENT_NUMBER;
                    // The fiche date is stored in screen format and converted to a DateTime here.
                    Header.FisTarihi = sData.DateTimeFromScreen(Fiche.DATE);

                    // The salesman is optional; when no record matches, both salesman fields stay
                    // unset.
                    eSalesman Salesman = GeneralDB.GetSalesman(Fiche.SALESMAN_CODE);
                    if (Salesman != null)
                    {
                        Header.SaticiKodu = Salesman.CODE;
                        Header.SaticiAdi = Salesman.DEFINITION_;
                    }

                    // Tax office and tax number come from the card definition attached to the
                    // customer card.
                    Header.VergiDairesi = CardDefination.TAXOFFICE;
                    Header.VergiNo = CardDefination.TAXNR;
                }
                return Header;
            }
        }
        /// <summary>
        /// Maps each stored line of the fiche to a printable line and keeps the stored order.
        /// Returns null instead of an empty list when the fiche has no lines.
        /// </summary>
        private List<eCollectionLine> Lines(int FicheID)
        {
            using (CollectionLocalDB CollectionLocalDB = new CollectionLocalDB())
            {
                var Lines = CollectionLocalDB.GetAllLines(FicheID);
                List<eCollectionLine> CollectionPrintLine = null;

                if (Lines != null && Lines.Count > 0)
                {
                    CollectionPrintLine = new List<eCollectionLine>();
                    for (int i = 0; i < Lines.Count; i++)
                    {
                        var Line = Lines[i];
                        eCollectionLine NewLine = new eCollectionLine();
                        // The process type name and the explanation are joined with a space and
                        // then trimmed, so an empty explanation leaves no trailing space, e.g.
                        // "Cash" + " " + "" gives "Cash".
                        NewLine.Aciklama = (Line.PROCESSTYPENAME + " " + Line.EXPLAIN).Trim();
                        NewLine.BankaAd = Line.BANK_CODE;
                        NewLine.BankaSube = Line.BANK_BRANCH_CODE;
                        NewLine.CekNo = Line.CHECK_BOND_NUMBER;
                        // Currency fields are always left empty or zero; only the amount in the
                        // local currency is printed.
                        NewLine.DovizKodu = string.Empty;
                        NewLine.DovizTutar = 0;
                        NewLine.HesapNo = Line.BANK_ACOUNT_NUMBER;
                        NewLine.Tutar = Line.TOTAL;
                        NewLine.VadeTarihi = sData.DateTimeFromDatabase(Line.EXPIRY_DATE);
                        // The amount is also written out in words, with "TL" and "KR" as the unit
                        // labels for the whole and fractional parts.
                        NewLine.TutarYAZI = sData.NumberToText(Line.TOTAL, "TL", "KR");
                        CollectionPrintLine.Add(NewLine);
                    }
                }

                return CollectionPrintLine;
            }
        }

        /// <summary>
        /// Each check returns early: denied read or write storage permission stops without a
        /// message, and a missing server connection shows a short notice. The indicator is shown
        /// only after these checks pass, so none of the early exits has to hide it.
        /// </summary>
        private async void btnShareDocument_Clicked(object sender, EventArgs e)
        {
            if (await CheckPermission.Check(new Permissions.StorageRead()) != PermissionStatus.Granted)
                return;

            if (await CheckPermission.Check(new Permissions.StorageWrite()) != PermissionStatus.Granted)
                return;

            if (!await sData.isServerConnected())
            {
                sData.ShortMessage("Sunucu bağlantısı sağlanamadı.");
                return;
            }

            using (wReports wReports = new wReports())
            {
                sData.showIndicator(indicator);

                eOperationResult<eCollectionPrint> Result;
                // Requests the file-share variant, so only a local design selection is required
                // here; no printer has to be chosen.
                eCollectionPrint Params = getLocalPrintData(_CollectionFiche, Printing: false, FileShare: true, Result: out Result);

                // On failure the indicator must be hidden before the alert is shown, because this
                // return skips the hide call at the end.
                if (!Result.IsSucceeded)
                {
                    sData.hideIndicator(indicator);
                    await DisplayAlert("UYARI", Result.Message, "Tamam");
                    return;
                }

                Params.Parameters.SendEmail = false;
                Params.Parameters.FileType = "PDF";

                using (DownloadFile File = new DownloadFile())
                {
                    var FileFolderPath = File.GetSharePath();
                    // Maps the file type to an extension: "PDF" gives ".pdf", "EXCEL" gives
                    // ".xlsx", and any other type gives no extension.
                    var FileExtensions = Params.Parameters.FileType == "PDF" ? ".pdf" : Params.Parameters.FileType == "EXCEL" ? ".xlsx" : string.Empty;
                    // The share path is built from the same folder passed to the download and from
                    // the report name plus extension, so the share call can find the downloaded
                    // file.
                    var FilePath = Path.Combine(FileFolderPath, Params.Parameters.ReportName + FileExtensions);

                    bool DownloadResult = await File.DownloadFileForCollection(indicator, Params, FileFolderPath);
                    if (DownloadResult)
                    {
                        // Sharing runs only when the download reports success; otherwise the
                        // method just hides the indicator.
                        await File.ShareFile(Params.Parameters.ReportName + FileExtensions, FilePath);
                    }
                }

                sData.hideIndicator(indicator);
            }
        }
    }
}
