/*
 * Turns a fiche or collection report into plain text for a printer, and can send bytes to a
 * network printer over TCP. Each Prepare method checks its report, stores the header and line
 * lists in fields, and reads the ordered design rows, building a default layout when none parse.
 * It then calls Render. Render walks the rows with Execute, which writes into a list of line
 * buffers through Put and Field and recurses into each iteration block, and returns the text as
 * UTF-8 bytes in ReturnData. The fields hold per-call state, so one instance should prepare one
 * report at a time.
 */
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;
using SoldaVel.EntityMain.Report.Collection;
using SoldaVel.EntityMain.Report.Order.TempFichePrint;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Helper.BluetoothManager;
using SoldaVel.Mobile.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SoldaVel.Mobile.Worker.Bluetooth
{
    // Dizayn satırı (TextField): ilk satır "Dizayn~Termal|Nokta~SatırGenişliği~...~[7]ÖzelSatır",
    // diğerleri "İşlemTipi(ePrintProcessType)~Değer/AlanAdı~Kolon~Genişlik~Hizalama(L/R)"; satır döngüsü dışındaki tahsilat satırı alanı, satırların toplamını yazar.
    public class MobilePrinting : WorkerBase
    {
        /// <summary>
        /// One parsed design row: Column is the zero-based start position on the line, Width is a
        /// fixed field size (0 for free text), and Right pads on the left to right-align.
        /// </summary>
        class Row { public ePrintProcessType Type; public string Value; public int Column; public int Width; public bool Right; }

        /// <summary>
        /// Output buffers; the last builder is always the line being written, and line-forwarding
        /// rows append new ones.
        /// </summary>
        List<StringBuilder> _Lines;
        /// <summary>
        /// Data for the current report: header fields feed header rows and each list drives one
        /// iteration block; the Prepare methods never leave the lists null.
        /// </summary>
        object _Header;
        IList _ItemLines, _VatLines, _DiscountLines;
        /// <summary>
        /// Set from the design's settings row; stays 48 when no settings row gives a positive
        /// width.
        /// </summary>
        int _LineWidth = 48;

        /// <summary>
        /// A missing report or header fails at once; null line, VAT or discount lists become empty
        /// lists, so their blocks print nothing.
        /// </summary>
        public void PreparePrintFicheArray(eTempFichePrintReport Report, out eOperationResult<IBluetoothManager> Result)
        {
            if (Report == null || Report.FisBaslik == null)
            {
                Result = new eOperationResult<IBluetoothManager>(eOperationResultType.Failed, "Yazdırma", "Yazdırılacak fiş bilgisine ulaşılamadı.");
                return;
            }
            var rows = ParseDesign(Report.Design);
            // The fiche default has a GeneralTotal field and never sums items, so DefaultRows can
            // run here before _ItemLines is assigned.
            if (rows.Count == 0)
                rows = DefaultRows(ePrintProcessType.FicheDetail, ePrintProcessType.LineDetail,
                    "StokCinsi", "Miktar", "Birim", "Fiyat", "Tutar", "GenelToplam");
            _Header = Report.FisBaslik;
            _ItemLines = (IList)Report.Hareketler ?? new ArrayList();
            _VatLines = (IList)Report.KdvToplam ?? new ArrayList();
            _DiscountLines = (IList)Report.Indirimler ?? new ArrayList();
            Result = Render(rows);
        }

        /// <summary>
        /// Unlike the fiche path, an empty line list is a failure here; VAT and discount blocks
        /// always print nothing for collections.
        /// </summary>
        public void PareparePrintCollectionArray(eCollectionPrintReport Report, out eOperationResult<IBluetoothManager> Result)
        {
            if (Report == null || Report.FisBaslik == null || Report.Hareketler == null || Report.Hareketler.Count == 0)
            {
                Result = new eOperationResult<IBluetoothManager>(eOperationResultType.Failed, "Yazdırma", "Yazdırılacak tahsilat bilgisine ulaşılamadı.");
                return;
            }
            // _ItemLines is set before DefaultRows because the collection default layout computes
            // its printed total from it while the rows are built.
            _Header = Report.FisBaslik;
            _ItemLines = Report.Hareketler;
            _VatLines = new ArrayList();
            _DiscountLines = new ArrayList();
            var rows = ParseDesign(Report.Design);
            if (rows.Count == 0)
                rows = DefaultRows(ePrintProcessType.CollectionHeader, ePrintProcessType.CollectionLines,
                    "Aciklama", null, null, "CekNo", "Tutar", null);
            Result = Render(rows);
        }

        /// <summary>
        /// Connects with a five-second limit, writes all bytes in one call and flushes; any
        /// exception, including a failed write, is reported with the connection-failure text plus
        /// the exception message.
        /// </summary>
        public void PrintOverWifi(string IpAddress, int PortNumber, byte[] Data, out eOperationResult<IBluetoothManager> Result)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    // Wait returns false on timeout; a refused connection throws instead and
                    // reaches the catch.
                    if (!client.ConnectAsync(IpAddress, PortNumber).Wait(TimeSpan.FromSeconds(5)))
                    {
                        Result = new eOperationResult<IBluetoothManager>(eOperationResultType.Failed, "Yazdırma", "Yazıcıya bağlanılamadı. (" + IpAddress + ":" + PortNumber + ")");
                        return;
                    }
                    using (NetworkStream stream = client.GetStream())
                    {
                        stream.Write(Data, 0, Data.Length);
                        stream.Flush();
                    }
                }
                Result = new eOperationResult<IBluetoothManager>(eOperationResultType.Succeeded, "Yazdırma", "Yazdırma işlemi tamamlandı.");
            }
            catch (Exception ex)
            {
                Result = new eOperationResult<IBluetoothManager>(eOperationResultType.Failed, "Yazdırma", "Yazıcıya bağlanılamadı. (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Rows are taken in OrderNumber order and split on '~'. A row whose first field is not an
        /// integer is the settings row, including a null TextField: its third field, if a positive
        /// integer, becomes _LineWidth, and the row prints nothing. Other rows map fields 1 to 4 to
        /// Value, Column, Width and the R flag, and missing or unparsable numbers become 0. For
        /// example, "5~Tutar~32~16~R" gives type 5, column 32, width 16, right-aligned. A null
        /// design yields no rows, so the caller uses the default layout.
        /// </summary>
        List<Row> ParseDesign(List<eBluetoothDesign> Design)
        {
            var rows = new List<Row>();
            if (Design == null)
                return rows;
            foreach (var d in Design.OrderBy(o => o.OrderNumber))
            {
                var p = (d.TextField ?? "").Split('~');
                if (!int.TryParse(p[0], out int type))
                {
                    if (p.Length > 2 && int.TryParse(p[2], out int w) && w > 0)
                        _LineWidth = w;
                    continue;
                }
                rows.Add(new Row
                {
                    Type = (ePrintProcessType)type,
                    Value = p.Length > 1 ? p[1] : "",
                    Column = p.Length > 2 && int.TryParse(p[2], out int c) ? c : 0,
                    Width = p.Length > 3 && int.TryParse(p[3], out int wd) ? wd : 0,
                    Right = p.Length > 4 && p[4].Trim().ToUpperInvariant() == "R"
                });
            }
            return rows;
        }

        /// <summary>
        /// Builds the layout used when the design has no printable rows: CariUnvan, then EvrakSeri,
        /// EvrakNo and FisTarihi at column 30, then a name line and a value line for each item,
        /// then the total. Amount at column 0 width 8, unit at 10 width 6, price at 17 width 14 and
        /// total at 32 width 16 end at 32+16 = 48, the default line width. A null Amount drops the
        /// amount and unit fields.
        /// </summary>
        List<Row> DefaultRows(ePrintProcessType HeaderType, ePrintProcessType LineType, string Name, string Amount, string Unit, string Price, string Total, string GeneralTotal)
        {
            var r = new List<Row>();
            Action<ePrintProcessType, string, int, int, bool> add = (t, v, c, w, right) => r.Add(new Row { Type = t, Value = v, Column = c, Width = w, Right = right });
            add(HeaderType, "CariUnvan", 0, 0, false); add(ePrintProcessType.LineForwarding, "1", 0, 0, false);
            add(HeaderType, "EvrakSeri", 0, 0, false); add(HeaderType, "EvrakNo", 0, 0, false); add(HeaderType, "FisTarihi", 30, 0, false);
            add(ePrintProcessType.LineForwarding, "2", 0, 0, false);
            add(ePrintProcessType.LineIterationStarted, "", 0, 0, false);
            add(LineType, Name, 0, 0, false); add(ePrintProcessType.LineForwarding, "1", 0, 0, false);
            if (Amount != null) { add(LineType, Amount, 0, 8, true); add(LineType, Unit, 10, 6, false); }
            add(LineType, Price, 17, 14, true); add(LineType, Total, 32, 16, true);
            add(ePrintProcessType.LineForwarding, "1", 0, 0, false);
            add(ePrintProcessType.LineIterationFinished, "", 0, 0, false);
            add(ePrintProcessType.LineForwarding, "1", 0, 0, false);
            if (GeneralTotal != null)
            {
                // With a GeneralTotal field, the total is read from the header, followed on the
                // next line by the header's GenelToplamYazi text.
                add(ePrintProcessType.TextPrint, "TOPLAM", 0, 0, false); add(HeaderType, GeneralTotal, 32, 16, true);
                add(ePrintProcessType.LineForwarding, "1", 0, 0, false); add(ePrintProcessType.DocumentTotalWithText, "", 0, 0, false);
            }
            else
            {
                add(ePrintProcessType.TextPrint, "TOPLAM", 0, 0, false);
                // Without a GeneralTotal field, the item sum is computed now and stored as fixed
                // text, so later changes to _ItemLines do not alter it.
                add(ePrintProcessType.TextPrint, sData.convertStringFromDouble("N2", _ItemLinesTotal()), 32, 16, true);
            }
            add(ePrintProcessType.LineForwarding, "3", 0, 0, false);
            return r;
        }

        /// <summary>
        /// Sums Tutar over items that are eCollectionLine; other item types are skipped, so a fiche
        /// item list sums to 0.
        /// </summary>
        double _ItemLinesTotal()
        {
            var lines = _ItemLines ?? new ArrayList();
            return lines.OfType<eCollectionLine>().Sum(s => s.Tutar);
        }

        /// <summary>
        /// Starts with one empty line, runs all rows, trims trailing spaces from each line, joins
        /// them with \n and adds a final \n. Any exception while rendering becomes a Failed result
        /// instead of propagating.
        /// </summary>
        eOperationResult<IBluetoothManager> Render(List<Row> Rows)
        {
            try
            {
                _Lines = new List<StringBuilder> { new StringBuilder() };
                Execute(Rows, 0, Rows.Count, null, null, null);
                string text = string.Join("\n", _Lines.Select(l => l.ToString().TrimEnd())) + "\n";
                var result = new eOperationResult<IBluetoothManager>(eOperationResultType.Succeeded, "Yazdırma", "Yazdırma verisi hazırlandı.");
                result.ReturnData = Encoding.UTF8.GetBytes(text);
                return result;
            }
            catch (Exception ex)
            {
                return new eOperationResult<IBluetoothManager>(eOperationResultType.Failed, "Yazdırma", "Dizayn yorumlanamadı. (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Runs rows From to To-1 with the current item, VAT and discount objects as context; each
        /// is null outside its block, so Field gives "" for it.
        /// </summary>
        void Execute(List<Row> Rows, int From, int To, object Line, object Vat, object Discount)
        {
            for (int i = From; i < To; i++)
            {
                Row r = Rows[i];
                switch (r.Type)
                {
                    case ePrintProcessType.TextPrint: Put(r.Value, r); break;
                    case ePrintProcessType.LineForwarding:
                        // A count of 0 or an unparsable value still starts one new line.
                        for (int n = Math.Max(1, ToInt(r.Value)); n > 0; n--) _Lines.Add(new StringBuilder());
                        break;
                    case ePrintProcessType.LineNumberForwarding:
                        while (_Lines.Count < ToInt(r.Value)) _Lines.Add(new StringBuilder());
                        break;
                    case ePrintProcessType.ColumnForwarding: _Lines[_Lines.Count - 1].Append(' ', Math.Max(0, ToInt(r.Value))); break;
                    case ePrintProcessType.DocumentTotalWithText: Put(Field(_Header, "GenelToplamYazi"), r); break;
                    case ePrintProcessType.FicheDetail:
                    case ePrintProcessType.CollectionHeader: Put(Field(_Header, r.Value), r); break;
                    case ePrintProcessType.LineDetail: Put(Field(Line, r.Value), r); break;
                    case ePrintProcessType.CollectionLines: Put(Line == null ? sData.convertStringFromDouble("N2", _ItemLinesTotal()) : Field(Line, r.Value), r); break;
                    case ePrintProcessType.VatDetail: Put(Field(Vat, r.Value), r); break;
                    case ePrintProcessType.GeneralDiscounts: Put(Field(Discount, r.Value), r); break;
                    case ePrintProcessType.LineIterationStarted:
                    case ePrintProcessType.VatDetailIterationStarted:
                    case ePrintProcessType.GeneralDiscountsIterationStarted:
                    case ePrintProcessType.NaklYekunOneIterationStarted:
                    case ePrintProcessType.NaklYekunTwoIterationStarted:
                        // The block ends at the first later row whose type is the enum value right
                        // after the start marker. In the fiche default layout, the start at index
                        // 6 and the finish at index 14 run rows 7 to 13 once per item.
                        int end = Rows.FindIndex(i + 1, x => x.Type == r.Type + 1);
                        // Without a finish marker, the block runs to the end of the current range.
                        if (end < 0) end = To;
                        // Only the three list blocks repeat; the two NaklYekun blocks run their
                        // rows once with the context unchanged.
                        if (r.Type == ePrintProcessType.LineIterationStarted)
                            foreach (object item in _ItemLines) Execute(Rows, i + 1, end, item, Vat, Discount);
                        else if (r.Type == ePrintProcessType.VatDetailIterationStarted)
                            foreach (object item in _VatLines) Execute(Rows, i + 1, end, Line, item, Discount);
                        else if (r.Type == ePrintProcessType.GeneralDiscountsIterationStarted)
                            foreach (object item in _DiscountLines) Execute(Rows, i + 1, end, Line, Vat, item);
                        else
                            Execute(Rows, i + 1, end, Line, Vat, Discount);
                        // Jumping to end lets the loop's i++ step past the finish marker; an empty
                        // list prints the block zero times.
                        i = end;
                        break;
                }
            }
        }

        /// <summary>
        /// Pads the current line with spaces up to Column but never moves left, so text past that
        /// column is simply appended. With a Width, the text is cut or padded to exactly that size:
        /// "1250" at width 8 right-aligned becomes "    1250". Without a Width, a single space
        /// separates the text from earlier text.
        /// </summary>
        void Put(string Text, Row r)
        {
            StringBuilder sb = _Lines[_Lines.Count - 1];
            Text = Text ?? "";
            if (r.Column > 0 && sb.Length < r.Column) sb.Append(' ', r.Column - sb.Length);
            if (r.Width > 0)
                Text = Text.Length > r.Width ? Text.Substring(0, r.Width) : (r.Right ? Text.PadLeft(r.Width) : Text.PadRight(r.Width));
            else if (sb.Length > 0 && sb[sb.Length - 1] != ' ')
                sb.Append(' ');
            sb.Append(Text);
        }

        /// <summary>
        /// Reads a public property by name through reflection; a null source, a blank name or an
        /// unknown property gives "". Doubles go through the N2 conversion, and dates print as
        /// day.month.year.
        /// </summary>
        static string Field(object Source, string Name)
        {
            if (Source == null || string.IsNullOrWhiteSpace(Name))
                return "";
            var p = Source.GetType().GetProperty(Name.Trim());
            object v = p?.GetValue(Source);
            if (v is double d) return sData.convertStringFromDouble("N2", d);
            if (v is DateTime t) return t.ToString("dd.MM.yyyy");
            return v?.ToString() ?? "";
        }

        /// <summary>
        /// Unparsable text counts as 0.
        /// </summary>
        static int ToInt(string s) => int.TryParse(s, out int n) ? n : 0;
    }
}
