/*
 * Adds an auto-increment SQLite primary key to the inherited discount entity.
 */
using SQLite;

namespace SoldaVel.Mobile.Model.lorlarixProcess.Fiche
{
    public class eDiscount : SoldaVel.EntityMain.lorlarixProcess.Fiche.eDiscount
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
    }
}
