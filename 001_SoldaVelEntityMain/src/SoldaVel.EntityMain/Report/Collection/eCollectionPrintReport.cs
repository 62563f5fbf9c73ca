/*
 * Groups one collection header, its lines and a list of Bluetooth design rows into a single print
 * report object.
 */
using System.Collections.Generic;
using SoldaVel.EntityMain.Printer.Objects.Bluetooth;

namespace SoldaVel.EntityMain.Report.Collection
{
    public class eCollectionPrintReport
    {
        public eCollectionHeader FisBaslik { get; set; }
        public List<eCollectionLine> Hareketler { get; set; }
        public List<eBluetoothDesign> Design { get; set; }
    }
}
