/*
 * Builds the print data for one document on this page: a report for a Bluetooth printer, or a
 * report plus parameters for local printing, file sharing or e-mail. Both builders check the
 * document and the picker selections, and stop at the first problem with a Failed eOperationResult
 * that carries a user-facing message. They reload an unnumbered header from the local SQLite
 * store, then fill the same report shape through HeaderInfo, Lines, VatTotals and Discounts.
 * HeaderInfo copies header fields and adds salesman, phone and balance data from local lookups.
 */
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.Mobile.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SoldaVel.Mobile.Views.Fiche
{
    public partial class PrintFiche : SoldaVel.Mobile.CustomControls.mCntPage
    {
        /// <summary>
        /// Returns a Succeeded result with the Bluetooth report in ReturnData, or a Failed result
        /// with a null ReturnData and a message. It checks the document, its lines, the design, the
        /// printer and the stored design record in that order. Only the first failing check is
        /// reported.
        /// </summary>
        private async Task<SoldaVel.Mobile.Model.eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>> getBluetoothPrintData(SoldaVel.Mobile.Model.lorlarixProcess.Fiche.FICHE Fiche, bool forWifi)
        {

            // The three local store handles stay open for the whole method. The using blocks
            // dispose them on every return path, early failures included.
            using (SoldaVel.Mobile.SQLiteManager.Fiche.FicheLocalDB f = new SoldaVel.Mobile.SQLiteManager.Fiche.FicheLocalDB())
            {
                using (SoldaVel.Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB od = new SoldaVel.Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB())
                {
                    using (SoldaVel.Mobile.SQLiteManager.lorlarix.lorlarixLocalDB lorlarix = new SoldaVel.Mobile.SQLiteManager.lorlarix.lorlarixLocalDB())
                    {
                        if (Fiche == null)
                        {
                            return new eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>
                                (eOperationResultType.Failed, "", "Fiş bilgisine ulaşılamadı.")
                            {
                                ReturnData = null
                            };
                        }

                        List<SoldaVel.Mobile.Model.lorlarixProcess.ItemLine.eTempItemLine> lines = Fiche.FicheLines;

                        if (lines == null)
                        {
                            return new eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>
                                (eOperationResultType.Failed, "", "Ürün kalemlerine ulaşılamadı.")
                            {
                                ReturnData = null
                            };
                        }
                        // A missing picker selection becomes an empty string, so the whitespace
                        // checks below treat "nothing selected" the same as a blank entry.
                        string PrinterText = PickerBluetoothPrinterList.SelectedItem == null ? "" : PickerBluetoothPrinterList.SelectedItem.ToString();

                        string designText = PickerBluetoothDesignList.SelectedItem == null ? "" : PickerBluetoothDesignList.SelectedItem.ToString();
                        // The design is checked before the printer, so when neither is selected
                        // the user sees only the design message.
                        if (string.IsNullOrWhiteSpace(designText))
                        {
                            return new eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>
                                (eOperationResultType.Failed, "", "Dizayn seçimi yapınız.")
                            {
                                ReturnData = null
                            };

                        }

                        if (string.IsNullOrWhiteSpace(PrinterText))
                        {
                            return new eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>
                                (eOperationResultType.Failed, "", "Yazıcı seçimi yapınız.")
                            {
                                ReturnData = null
                            };

                        }

                        SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport eTempFichePrintReport = new SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport();

                        // The design record is found by the design name together with the active
                        // user's branch name, so the ActiveUser.UserDetail.Branch chain must be
                        // non-null here. The same design name under another branch does not match.
                        eTempFichePrintReport.Design = lorlarix.GetBluetoothDesingDetail(designText, Helper.sData.ActiveUser.UserDetail.Branch.NAME);
                        if (eTempFichePrintReport.Design == null)
                        {
                            return new eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>
                                (eOperationResultType.Failed, "", "Bluetooth dizayn bilgisine ulaşılamadı.")
                            {
                                ReturnData = null
                            };

                        }

                        // A header with document number 0 but a non-zero ID is reloaded from the
                        // local store before printing. A header with ID 0 is printed as it is in
                        // memory.
                        if (Fiche.FicheHeader.DOCUMENT_NUMBER == 0 && Fiche.FicheHeader.ID != 0)
                        {
                            SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFiche eTempFicheHeader = null;
                            // SHIPPED_TYPE 0 reads the fiche table by SOURCE and ID. Any other
                            // value reads the order-delivery table by ID alone.
                            if (Fiche.FicheHeader.SHIPPED_TYPE == 0)
                            {
                                eTempFicheHeader = f.GetFicheLocalDB(Fiche.FicheHeader.SOURCE, Fiche.FicheHeader.ID);
                            }
                            else
                            {
                                eTempFicheHeader = od.GetFicheLocalDB(Fiche.FicheHeader.ID);
                            }


                            // If no stored row is found, the in-memory header is kept instead of
                            // being replaced with null.
                            if (eTempFicheHeader != null)
                            {
                                // This assignment changes the caller's Fiche object, so the
                                // refreshed header stays on it after the method returns.
                                Fiche.FicheHeader = eTempFicheHeader;
                            }
                        }

                        // The header must be built from the refreshed FicheHeader, which is why
                        // this step comes after the reload above.
                        eTempFichePrintReport.FisBaslik = await HeaderInfo(Fiche.FicheHeader);
                        // The picture flag is passed as false here, so the Bluetooth report never
                        // asks Lines for pictures. The local path passes its Picture argument
                        // instead.
                        eTempFichePrintReport.Hareketler = Lines(lines, false);
                        eTempFichePrintReport.KdvToplam = VatTotals(lines);
                        eTempFichePrintReport.Indirimler = Discounts(Fiche.Discounts);

                        return new eOperationResult<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>
                            (eOperationResultType.Succeeded, "", "Yazdırma verileri hazırlandı.")
                        {
                            ReturnData = eTempFichePrintReport
                        };
                    }
                }
            }
        }
        /// <summary>
        /// Returns an eFichePrint that wraps a one-element report list and its eReportParameter.
        /// The mode comes from the flags: Printing wins over FileShare, and when both are false the
        /// e-mail design picker is used. Picture is passed on to Lines.
        /// </summary>
        private async Task<SoldaVel.Mobile.Model.eOperationResult<eFichePrint>> getLocalPrintData(SoldaVel.Mobile.Model.lorlarixProcess.Fiche.FICHE Fiche, bool Printing, bool FileShare, bool Picture)
        {
            using (SoldaVel.Mobile.SQLiteManager.Fiche.FicheLocalDB f = new SoldaVel.Mobile.SQLiteManager.Fiche.FicheLocalDB())
            {
                using (SoldaVel.Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB od = new SoldaVel.Mobile.SQLiteManager.Fiche.OrderDeliveryLocalDB())
                {

                    eFichePrint ePrint = null;

                    if (Fiche == null)
                    {
                        return new eOperationResult<eFichePrint>
                            (eOperationResultType.Failed, "", "Yazdırılacak fiş bilgisine ulaşılamadı.")
                        {
                            ReturnData = null
                        };
                    }

                    List<SoldaVel.Mobile.Model.lorlarixProcess.ItemLine.eTempItemLine> lines = Fiche.FicheLines;

                    if (lines == null)
                    {
                        return new eOperationResult<eFichePrint>
                            (eOperationResultType.Failed, "", "Ürün kalemlerine ulaşılamadı.")
                        {
                            ReturnData = null
                        };
                    }

                    // All three pickers are read in every mode. Only the ones the chosen mode
                    // needs are checked below.
                    string LocalDesignText = PickerLocalDesignList.SelectedItem == null ? "" : PickerLocalDesignList.SelectedItem.ToString();
                    string LocalPrinterText = PickerLocalPrinterList.SelectedItem == null ? "" : PickerLocalPrinterList.SelectedItem.ToString();
                    string EmailText = PickerEmailDesignList.SelectedItem == null ? "" : PickerEmailDesignList.SelectedItem.ToString();
                    // Printing needs both a design and a printer. File sharing needs only the
                    // local design, and the e-mail mode needs only the e-mail design.
                    if (Printing)
                    {

                        if (string.IsNullOrWhiteSpace(LocalDesignText))
                        {
                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Dizayn seçimi yapınız.")
                            {
                                ReturnData = null
                            };
                        }


                        if (string.IsNullOrWhiteSpace(LocalPrinterText))
                        {
                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Printer seçimi yapınız.")
                            {
                                ReturnData = null
                            };
                        }

                    }
                    else if (FileShare)
                    {
                        if (string.IsNullOrWhiteSpace(LocalDesignText))
                        {
                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Dizayn seçimi yapınız.")
                            {
                                ReturnData = null
                            };
                        }
                    }
                    else
                    {
                        // The e-mail design check reuses the general "select a design" message, so
                        // the user cannot tell it apart from the local design check.
                        if (string.IsNullOrWhiteSpace(EmailText))
                        {
                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Dizayn seçimi yapınız.")
                            {
                                ReturnData = null
                            };
                        }
                    }

                    // The header is reloaded in the same way as in the Bluetooth builder, and the
                    // result is also written back into the caller's Fiche.
                    if (Fiche.FicheHeader.DOCUMENT_NUMBER == 0 && Fiche.FicheHeader.ID != 0)
                    {
                        SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFiche eTempFicheHeader = null;
                        if (Fiche.FicheHeader.SHIPPED_TYPE == 0)
                        {
                            eTempFicheHeader = f.GetFicheLocalDB(Fiche.FicheHeader.SOURCE, Fiche.FicheHeader.ID);
                        }
                        else
                        {
                            eTempFicheHeader = od.GetFicheLocalDB(Fiche.FicheHeader.ID);
                        }


                        if (eTempFicheHeader != null)
                        {
                            Fiche.FicheHeader = eTempFicheHeader;
                        }
                    }
                    SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport eTempFichePrintReport = new SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport();

                    eTempFichePrintReport.FisBaslik = await HeaderInfo(Fiche.FicheHeader);
                    // Unlike the Bluetooth path, the caller's Picture flag decides what Lines adds
                    // to each line.
                    eTempFichePrintReport.Hareketler = Lines(lines, Picture);
                    eTempFichePrintReport.KdvToplam = VatTotals(lines);
                    eTempFichePrintReport.Indirimler = Discounts(Fiche.Discounts);
                    // The parameter object expects a list, so the single report is wrapped in a
                    // one-element list.
                    List<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport> printingFiche = new List<SoldaVel.EntityMain.Report.Order.TempFichePrint.eTempFichePrintReport>();
                    printingFiche.Add(eTempFichePrintReport);

                    eReportParameter Parameter = new eReportParameter();

                    if (Printing)
                    {
                        Parameter.DesignName = LocalDesignText;
                        // The printer is matched by exact display name against LocalPrinterList,
                        // taking the first match. The report then receives that printer's
                        // PrinterPath, not its display name.
                        SoldaVel.EntityMain.Printer.Objects.Local.ePrinter localePrinter = LocalPrinterList.FirstOrDefault(p => p.PrinterName == LocalPrinterText);
                        if (localePrinter == null)
                        {
                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Printer bulunamadı.")
                            {
                                ReturnData = null
                            };
                        }
                        Parameter.PrinterName = localePrinter.PrinterPath;

                        int errorLine = 0;
                        Exception error = null;
                        try
                        {
                            // A blank count means one copy. Text such as "abc" makes
                            // Convert.ToInt32 throw, while "0" or "-2" are accepted as they are.
                            Parameter.PrinterCount = string.IsNullOrWhiteSpace(txtPrinterCount.Text) ? 1 : Convert.ToInt32(txtPrinterCount.Text);
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            errorLine = 1;
                        }
                        // A bad copy count does not stop printing: the full exception text is
                        // shown, and both the parameter and the text box are reset to 1.
                        if (errorLine == 1)
                        {
                            await DisplayAlert("", error.ToString(), "Tamam");

                            Parameter.PrinterCount = 1;
                            txtPrinterCount.Text = "1";
                        }
                    }
                    else if (FileShare)
                    {
                        int errorLine = 0;
                        Exception error = null;
                        try
                        {
                            // The report name is the text before the first dot, so "Invoice.rpt"
                            // gives "Invoice" and "a.b.c" gives "a". The same value is used as the
                            // design name.
                            string[] split = LocalDesignText.Split('.');
                            Parameter.ReportName = split[0];
                            Parameter.DesignName = Parameter.ReportName;
                            // The header text is taken from the page's _Fiche field, not the Fiche
                            // parameter. SOURCE 1 gives FATURA, 3 gives SIPARIS, 5 gives TEKLIF,
                            // and any other value gives IRSALIYE.
                            Parameter.ReportHeader = _Fiche.FicheHeader.SOURCE == 1 ? "FATURA" : (_Fiche.FicheHeader.SOURCE == 3 ? "SIPARIS" : (_Fiche.FicheHeader.SOURCE == 5 ? "TEKLIF" : "IRSALIYE"));
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            errorLine = 1;
                        }
                        // Unlike the copy-count error, an exception here shows its text and then
                        // ends the method with a Failed result.
                        if (errorLine == 1)
                        {
                            await DisplayAlert("", error.ToString(), "Tamam");

                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Dizayn dosyası doğru formatta değil.")
                            {
                                ReturnData = null
                            };
                        }
                    }
                    else
                    {
                        int errorLine = 0;
                        Exception error = null;
                        try
                        {
                            // The e-mail mode derives the report name, design name and header in
                            // the same way, but from the e-mail design selection.
                            string[] split = EmailText.Split('.');
                            Parameter.ReportName = split[0];
                            Parameter.DesignName = Parameter.ReportName;
                            Parameter.ReportHeader = _Fiche.FicheHeader.SOURCE == 1 ? "FATURA" : (_Fiche.FicheHeader.SOURCE == 3 ? "SIPARIS" : (_Fiche.FicheHeader.SOURCE == 5 ? "TEKLIF" : "IRSALIYE"));
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            errorLine = 1;
                        }
                        if (errorLine == 1)
                        {
                            await DisplayAlert("", error.ToString(), "Tamam");

                            return new eOperationResult<eFichePrint>
                                (eOperationResultType.Failed, "", "Dizayn dosyası doğru formatta değil.")
                            {
                                ReturnData = null
                            };
                        }
                    }
                    // The result is built only after every mode-specific step has passed.
                    ePrint = new eFichePrint();
                    ePrint.Fiche = printingFiche;
                    ePrint.Parameters = Parameter;


                    return new eOperationResult<eFichePrint>
                           (eOperationResultType.Succeeded, "", "Yazdırma verileri hazırlandı.")
                    {
                        ReturnData = ePrint
                    };

                }
            }
        }
        /// <summary>
        /// Copies a local header into the report header and adds the salesman, the phone numbers of
        /// the document's address, and the customer's previous and new balances. Fields whose
        /// lookup finds nothing keep their default values.
        /// </summary>
        private async Task<SoldaVel.EntityMain.Report.FichePrint.eTempFicheHeader> HeaderInfo(SoldaVel.Mobile.Model.lorlarixProcess.Fiche.eTempFiche fiche)
        {

            eTempFicheHeader eTempFicheHeader = new eTempFicheHeader();
            using (SoldaVel.Mobile.SQLiteManager.General.GeneralLocalDB g = new SoldaVel.Mobile.SQLiteManager.General.GeneralLocalDB())
            {
                using (SoldaVel.Mobile.Worker.Customer.wCustomerManager cm = new SoldaVel.Mobile.Worker.Customer.wCustomerManager())
                {
                    eTempFicheHeader.Aciklama1 = fiche.GEN_EXPL1;
                    eTempFicheHeader.Aciklama2 = fiche.GEN_EXPL2;
                    eTempFicheHeader.Aciklama3 = fiche.GEN_EXPL3;
                    eTempFicheHeader.Aciklama4 = fiche.GEN_EXPL4;
                    eTempFicheHeader.Aciklama5 = fiche.GEN_EXPL5;
                    eTempFicheHeader.Adres1 = fiche.ADDRESS1;
                    eTempFicheHeader.Adres2 = fiche.ADDRESS2;
                    eTempFicheHeader.AraToplam = fiche.SUBTOTAL;
                    eTempFicheHeader.CariKodu = fiche.CUSTOMERCODE;
                    eTempFicheHeader.CariUnvan = fiche.CUSTOMERNAME;
                    eTempFicheHeader.DepoKodu = fiche.WAREHOUSE_NAME;
                    eTempFicheHeader.DovizKodu = fiche.DOCUMENT_CURRENCY_CODE;
                    eTempFicheHeader.DovizKuru = fiche.DOCUMENT_CURRENCY_CURR;
                    eTempFicheHeader.DovizTutar = fiche.DOCUMENT_CURRENCY_TOTAL;
                    eTempFicheHeader.EMail = fiche.EMAIL;
                    eTempFicheHeader.EvrakSeri = fiche.DOCUMENT_SERIAL;
                    eTempFicheHeader.EvrakNo = fiche.DOCUMENT_NUMBER;
                    // Stored dates go through DateTimeFromDatabase before they reach the report.
                    eTempFicheHeader.FisTarihi = Helper.sData.DateTimeFromDatabase(fiche.DATE);
                    eTempFicheHeader.GenelToplam = fiche.GENERAL_TOTAL;
                    eTempFicheHeader.IL = fiche.CITY;
                    eTempFicheHeader.Ilce = fiche.TOWN;
                    eTempFicheHeader.IskontoToplam = fiche.LINE_DISCOUNTS;
                    eTempFicheHeader.KdvOran = fiche.VAT_RATE;
                    eTempFicheHeader.KdvTutar = fiche.VAT_TOTAL;
                    eTempFicheHeader.MalToplam = fiche.PRODUCT_TOTAL;
                    // The transport subtotal fields and the third special code are always written
                    // as fixed zero or empty values.
                    eTempFicheHeader.NakliYekunToplam = 0;
                    eTempFicheHeader.NakliYekunTutar = 0;
                    eTempFicheHeader.OzelKod1 = fiche.SPECODE1;
                    eTempFicheHeader.OzelKod2 = fiche.SPECODE2;
                    eTempFicheHeader.OzelKod3 = "";
                    eTempFicheHeader.ProjeKodu = fiche.PROJECT_CODE;
                    eTempFicheHeader.SorumlulukMerkezi = fiche.RESP_CENTER;
                    eTempFicheHeader.TeslimTarihi = Helper.sData.DateTimeFromDatabase(fiche.DELIVERYDATE);
                    eTempFicheHeader.Ulke = fiche.COUNTRY;
                    eTempFicheHeader.VergiDairesi = fiche.TAXOFFICE;
                    eTempFicheHeader.VergiNo = fiche.TAXNUMBER;
                    // The amount in words is made from GenelToplam, which is set earlier in this
                    // method, using TL and KR as the unit words.
                    eTempFicheHeader.GenelToplamYazi = Helper.sData.NumberToText(eTempFicheHeader.GenelToplam, "TL", "KR");
                    // If no salesman matches the code, SaticiKodu and SaticiAdi stay unset.
                    SoldaVel.EntityMain.User.eSalesman Salesman = g.GetSalesman(fiche.SALESMAN_CODE);
                    if (Salesman != null)
                    {
                        eTempFicheHeader.SaticiKodu = Salesman.CODE;
                        eTempFicheHeader.SaticiAdi = Salesman.DEFINITION_;
                    }
                    SoldaVel.EntityMain.Customer.CARD.eCustomerCardDefination customerDefination = null;
                    SoldaVel.EntityMain.Customer.CARD.eCustomerAddress address = null;
                    // When the customer card is not found, the phone, fax and both balance fields
                    // stay unset.
                    var customer = await cm.customerCardDetail(fiche.CUSTOMERCODE);
                    if (customer != null)
                    {
                        var customerAddress = await cm.customerAddressList(fiche.CUSTOMERCODE);
                        if (customerAddress != null && customerAddress.Count > 0)
                        {
                            // Only the address with the document's ADDRESSNO supplies the phones
                            // and fax. If none matches, they stay unset.
                            address = customerAddress.Where(c => c.ADDRESSNO == fiche.ADDRESSNO).FirstOrDefault();
                            if (address != null)
                            {
                                eTempFicheHeader.Telefon1 = address.TELNRS1;
                                eTempFicheHeader.Telefon2 = address.TELNRS2;
                                eTempFicheHeader.Fax1 = address.FAXNR;
                            }
                        }

                        customerDefination = customer.CardDefination;

                        // For SOURCE 1 the stored balance is taken as the new balance, and the
                        // previous balance is worked back from it. For example, with a balance of
                        // 1000, a total of 200 and PURCHASEORSALES 1, the previous balance is 800.
                        // With any other value it is 1200.
                        if (fiche.SOURCE == 1) //fatura
                        {
                            eTempFicheHeader.YeniBakiye = customerDefination.MAINBALANCE;
                            if (fiche.PURCHASEORSALES == 1)
                            {
                                eTempFicheHeader.OncekiBakiye = eTempFicheHeader.YeniBakiye - eTempFicheHeader.GenelToplam;
                            }
                            else
                            {
                                eTempFicheHeader.OncekiBakiye = eTempFicheHeader.YeniBakiye + eTempFicheHeader.GenelToplam;
                            }
                        }
                        else if (fiche.SOURCE == 3 || fiche.SOURCE == 5) //siparis, teklif
                        {
                            // For SOURCE 3 and 5 the stored balance is the previous balance, and
                            // the new balance is worked forward from it. With 1000 and a total of
                            // 200, PURCHASEORSALES 1 gives 1200, and any other value gives 800.
                            eTempFicheHeader.OncekiBakiye = customerDefination.MAINBALANCE;
                            if (fiche.PURCHASEORSALES == 1)
                            {
                                eTempFicheHeader.YeniBakiye = eTempFicheHeader.OncekiBakiye + eTempFicheHeader.GenelToplam;
                            }
                            else
                            {
                                eTempFicheHeader.YeniBakiye = eTempFicheHeader.OncekiBakiye - eTempFicheHeader.GenelToplam;
                            }
                        }
                        else
                        {
                            // For any other SOURCE only the previous balance is filled, and
                            // YeniBakiye keeps its default.
                            eTempFicheHeader.OncekiBakiye = customerDefination.MAINBALANCE;
                        }
                    }
                    // The salesman store and the customer manager are disposed when this return
                    // leaves the using blocks.
                    return eTempFicheHeader;
                }
            }
        }

    }
}
