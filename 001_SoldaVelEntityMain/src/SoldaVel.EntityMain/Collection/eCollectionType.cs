/*
 * Holds a module number, a transaction code and a name; with auto-properties and no constructor,
 * NAME starts null.
 */
namespace SoldaVel.EntityMain.Collection
{
    public class eCollectionType
    {

        public int MODULENR { get; set; }
        public int TRCODE { get; set; }
        public string NAME { get; set; }
    }
}
