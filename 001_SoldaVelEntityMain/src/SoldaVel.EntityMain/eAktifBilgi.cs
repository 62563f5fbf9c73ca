/*
 * Enum with a single member, Pasif, at value 0.
 */
namespace SoldaVel.EntityMain
{
    public enum eAktifBilgi
    {
        Pasif = 0
    }
}
