/*
 * Bundles one printable document: a single eTempFicheHeader, its line, VAT total and discount
 * lists, and a list of eBluetoothDesign entries. All of these stay unset until a caller assigns
 * them.
 */
using System.Collections.Generic;
using SoldaVel.EntityMain.Report.FichePrint;
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;

namespace SoldaVel.EntityMain.Report.Order.TempFichePrint
{
    public class eTempFichePrintReport
    {
        public eTempFicheHeader FisBaslik { get; set; }
        public List<eTempFicheLines> Hareketler { get; set; }
        public List<eTempFicheVatTotals> KdvToplam { get; set; }
        public List<eTempFicheDiscounts> Indirimler { get; set; }
        public List<eBluetoothDesign> Design { get; set; }
    }
}
