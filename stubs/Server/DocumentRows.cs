// Stand-in for the company's SoldaVel server: stored documents (the 001 entity classes as on the wire, plus the ID keys that the mobile versions add).
using System.Collections.Generic;
using SoldaVel.EntityMain.lorlarixProcess.Collection;
using SoldaVel.EntityMain.lorlarixProcess.Fiche;
using SoldaVel.EntityMain.lorlarixProcess.ItemLine;
using SoldaVel.EntityMain.lorlarixProcess.Stock;
using SQLite;

namespace SoldaVel.Server
{
    [Table("eTempFiche")]
    public class FicheRow : eTempFiche
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("eTempItemLine")]
    public class FicheLineRow : eTempItemLine
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("eDiscount")]
    public class FicheDiscountRow : eDiscount
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("CommonFiche")]
    public class CommonFicheRow : eTempFiche
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
        public int LOCKSTATUS { get; set; }
    }

    [Table("CommonItemLine")]
    public class CommonLineRow : eTempItemLine
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("CommonDiscount")]
    public class CommonDiscountRow : eDiscount
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("eCollectionFiche")]
    public class CollectionRow : eCollectionFiche
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("eCollectionFicheLine")]
    public class CollectionLineRow : eCollectionFicheLine
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
        public int FicheID { get; set; }
    }

    [Table("eTempStockFiche")]
    public class StockFicheRow : eTempStockFiche
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("eTempStockLine")]
    public class StockLineRow : eTempStockLine
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
    }

    [Table("CustomerCodeMap")]
    public class CustomerCodeMap
    {
        [PrimaryKey] public string LocalCode { get; set; }
        public string Code { get; set; }
    }

    public class FicheWire
    {
        public FicheRow FicheHeader { get; set; }
        public List<FicheLineRow> FicheLines { get; set; }
        public List<FicheDiscountRow> Discounts { get; set; }
    }

    public class CollectionWire
    {
        public CollectionRow FicheHeader { get; set; }
        public List<CollectionLineRow> FicheLines { get; set; }
    }

    public class StockFicheWire
    {
        public StockFicheRow StockFiche { get; set; }
        public List<StockLineRow> StockLine { get; set; }
    }
}
