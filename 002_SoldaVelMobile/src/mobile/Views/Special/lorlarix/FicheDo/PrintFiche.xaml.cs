/*
 * Turns a fiche's item lines, VAT data and general discounts into report row lists, and handles a
 * tap that starts a file transfer. Lines maps each item line to a row and can attach stock
 * pictures fetched in one batch. VatTotals groups lines by VAT rate to build one total per rate.
 * Discounts keeps only non-zero discount entries. The three builders share no state, and each
 * returns a new list.
 */
using SoldaVel.EntityMain;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.CustomControls;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.Worker.Fiche;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SoldaVel.Mobile.Model.lorlarixProcess.ItemLine;
using SoldaVel.Mobile.SQLiteManager.Pictures;

namespace SoldaVel.Mobile.Views.Fiche
{
    public partial class PrintFiche : mCntPage
    {
        /// <summary>
        /// Output rows keep the input order, one row per item line. When PictureDetail is true,
        /// each row's Resim is filled from the batch-fetched stock pictures.
        /// </summary>
        private List<eTempFicheLines> Lines(List<eTempItemLine> Lines,bool PictureDetail)
        {
            using (GeneralLocalDB genlocal = new GeneralLocalDB())
            {
                List<eTempFicheLines> res = new List<eTempFicheLines>();
                List<eStockPicture> stockPictures = null;
                if (PictureDetail)
                {
                    // Collects every line's stock code, duplicates included, so pictures come back
                    // from a single GetPictureForItem call instead of one lookup per line.
                    using (PictureLocalDB ps = new PictureLocalDB())
                    {
                        List<string> stockCodes = new List<string>();
                        for (int i = 0; i < Lines.Count; i++)
                        {
                            stockCodes.Add(Lines[i].STOCK_CODE);
                        }
                        stockPictures= ps.GetPictureForItem(stockCodes);
                    }
                }

                eTempFicheLines tmpFicheLine = null;
                for (int i = 0; i < Lines.Count; i++)
                {
                    eTempItemLine line = Lines[i];
                    tmpFicheLine = new eTempFicheLines();
                    tmpFicheLine.Aciklama = line.LINEEXP;
                    tmpFicheLine.Agirlik = line.WEIGHT;
                    tmpFicheLine.Agirlik2 = line.WEIGHT2;
                    tmpFicheLine.Agirlik3 = line.WEIGHT3;
                    tmpFicheLine.BarkodKodu = line.BARCODE;
                    tmpFicheLine.Birim = line.UNIT_NAME;
                    tmpFicheLine.DepoKodu = line.WAREHOUSENAME;
                    tmpFicheLine.Fiyat= line.PRICE;
                    tmpFicheLine.Hacim = line.BULK;
                    tmpFicheLine.Hacim2= line.BULK2;
                    tmpFicheLine.Hacim3 = line.BULK3;
                    tmpFicheLine.Isk1Oran = line.DISC1_RATE;
                    tmpFicheLine.Isk1Tutar = line.DISC1_TOTAL;
                    tmpFicheLine.Isk2Oran = line.DISC2_RATE;
                    tmpFicheLine.Isk2Tutar = line.DISC2_TOTAL;
                    tmpFicheLine.Isk3Oran = line.DISC3_RATE;
                    tmpFicheLine.Isk3Tutar = line.DISC3_TOTAL;
                    tmpFicheLine.Isk4Oran = line.DISC4_RATE;
                    tmpFicheLine.Isk4Tutar = line.DISC4_TOTAL;
                    tmpFicheLine.Isk5Oran = line.DISC5_RATE;
                    tmpFicheLine.Isk5Tutar = line.DISC5_TOTAL;
                    tmpFicheLine.Isk6Oran = line.DISC6_RATE;
                    tmpFicheLine.Isk6Tutar = line.DISC6_TOTAL;
                    // The discount total is the sum of all six per-level discount totals, for
                    // example 5 + 2.5 + 0 + 0 + 0 + 0 = 7.5.
                    tmpFicheLine.IskontoToplam = line.DISC1_TOTAL + line.DISC2_TOTAL + line.DISC3_TOTAL + line.DISC4_TOTAL + line.DISC5_TOTAL + line.DISC6_TOTAL;
                    tmpFicheLine.KdvMatrah = line.VATMATRAH;
                    tmpFicheLine.KdvOran = line.VAT;
                    tmpFicheLine.KdvTutar = line.VATAMNT;
                    tmpFicheLine.Miktar=line.AMOUNT;
                    tmpFicheLine.Miktar2 = line.AMOUNT2;
                    tmpFicheLine.Miktar2Hesaplanmis = line.AMOUNT2CALCULATED;
                    tmpFicheLine.Miktar3 = line.AMOUNT3;
                    tmpFicheLine.Miktar3Hesaplanmis = line.AMOUNT3CALCULATED;
                    tmpFicheLine.NetFiyat = line.NET_PRICE;
                    tmpFicheLine.NetTutar = line.NET_TOTAL;
                    tmpFicheLine.DovizKodu = line.CURRENCYCODE;
                    tmpFicheLine.DovizKuru = line.CURRENCYCURR;
                    tmpFicheLine.DovizFiyat = line.CURRENCYPRICE;
                    // The currency total is computed here as currency price times amount rather
                    // than copied from the line, so a price of 2.5 and an amount of 4 give 10.
                    tmpFicheLine.DovizTutar = tmpFicheLine.DovizFiyat * tmpFicheLine.Miktar;
                    tmpFicheLine.SaticiKodu = line.SALESMAN_CODE;
                    tmpFicheLine.SatirToplam = line.LINE_TOTAL;
                    // Sequence numbers are 1-based positions in the input list, so the first line
                    // gets 1.
                    tmpFicheLine.SiraNo = i + 1;
                    tmpFicheLine.StokCinsi = line.STOCK_NAME;
                    tmpFicheLine.StokKodu = line.STOCK_CODE;
                    tmpFicheLine.TeslimTarihi = sData.DateTimeFromDatabase(line.DELIVERY_DATE);
                    tmpFicheLine.Tutar = line.TOTAL;
                    tmpFicheLine.RafKodu = line.SHELFCODE;
                    // Resim starts as an empty string, so rows without a matching picture, or
                    // built with PictureDetail false, carry "" rather than null.
                    tmpFicheLine.Resim = "";
                    if (PictureDetail)
                    {
                        // If several pictures share a stock code, the first one returned is used.
                        // The null check covers a picture lookup that yielded no list.
                        eStockPicture stockpic = stockPictures == null ? null : stockPictures.FirstOrDefault(c => c.STOCKCODE == line.STOCK_CODE);
                        if (stockpic!=null)
                        {
                            tmpFicheLine.Resim = stockpic.PICTURE;
                        }
                    }
                    res.Add(tmpFicheLine);
                }
                return res;
            }
        }
        /// <summary>
        /// Returns null, not an empty list, when there are no lines. Otherwise it returns one row
        /// per distinct VAT rate.
        /// </summary>
        private List<eTempFicheVatTotals> VatTotals(List<eTempItemLine> Lines)
        {
            List<eTempFicheVatTotals> res = null;
            // GroupBy yields the groups in the order each VAT value first appears, so the totals
            // follow the order of the lines.
            var VatRates = (from f in Lines
                            group f by f.VAT into r
                            select r).ToArray();
            if (VatRates != null && VatRates.Length > 0)
            {
                res = new List<eTempFicheVatTotals>();
                eTempFicheVatTotals newRate = null;
                for (int i = 0; i < VatRates.Length; i++)
                {
                    newRate = new eTempFicheVatTotals();
                    newRate.Aciklama = "Kdv % " + VatRates[i].Key.ToString();
                    newRate.KdvOran = VatRates[i].Key;
                    // Both sums filter the full line list by the group key and are evaluated at
                    // once, so capturing the loop index i is safe within each iteration. For
                    // example, two lines at VAT 18 with bases 100 and 50 give a Matrah of 150.
                    newRate.Matrah = Lines.Where(c => c.VAT == VatRates[i].Key).Sum(g => g.VATMATRAH);
                    newRate.Tutar = Lines.Where(c => c.VAT == VatRates[i].Key).Sum(g => g.VATAMNT);
                    res.Add(newRate);
                }
            }
            return res;
        }
        /// <summary>
        /// Builds one row for each discount entry that has a non-zero rate or total. It returns
        /// null when the input is null or empty, or when every entry is zero.
        /// </summary>
        private List<eTempFicheDiscounts> Discounts(List<eDiscount> DiscountLines)
        {
            using (FicheLocalDB fLocal = new FicheLocalDB())
            {
                List<eTempFicheDiscounts> res = null;
                if (DiscountLines!=null && DiscountLines.Count > 0) 
                {
                    res = new List<eTempFicheDiscounts>();
                    eTempFicheDiscounts newRate = null;
                    for (int i = 0; i < DiscountLines.Count; i++)
                    {
                        eDiscount dLine = DiscountLines[i];
                        if (dLine.DISCPER != 0 || dLine.TOTAL!=0)
                        {
                            newRate = new eTempFicheDiscounts();
                            // The label number comes from the entry's position in the input list,
                            // not its position in the output. If the first entry is all zero and
                            // the second is not, the only row's label ends in 2.
                            newRate.Aciklama = "Genel İndirim" + (i + 1).ToString();
                            newRate.Oran = dLine.DISCPER;
                            newRate.Tutar = dLine.TOTAL;
                            res.Add(newRate);
                        }
                    }
                    // An all-zero input collapses to null, the same as an empty input, so callers
                    // see one result for "no discounts".
                    if (res.Count == 0) 
                    {
                        return null;
                    }
                }
                return res;
            }

        }
        /// <summary>
        /// Runs the transfer only after the server connection check succeeds. The indicator is
        /// shown for the duration of the awaited FileTransfer call and hidden once it completes.
        /// </summary>
        async void imgUpdate_Tapped(object sender, EventArgs e)
        {
            using (wFicheManager fm = new wFicheManager())
            {
                if (await sData.isServerConnected())
                {
                    sData.showIndicator(indicator);
                    await fm.FileTransfer(new List<string> { "lorlarix" },false);
                    sData.hideIndicator(indicator);
                }
            }
        }
    }
}
