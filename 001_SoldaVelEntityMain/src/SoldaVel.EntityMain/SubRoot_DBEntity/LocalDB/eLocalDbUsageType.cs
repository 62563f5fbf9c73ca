/*
 * Three usage modes valued 0 to 2, plus alias names that reuse them.
 */
namespace SoldaVel.EntityMain.SubRoot_DBEntity.LocalDB
{
    public enum eLocalDbUsageType
    {
        Online = 0,
        Offline = 1,
        Automatic = 2,
        /// <summary>
        /// Aliases share values: Hotspot and OnlyLocal equal Offline, OnlyServer equals Online,
        /// First_Server equals Automatic.
        /// </summary>
        Hotspot = Offline,
        OnlyServer = Online,
        OnlyLocal = Offline,
        First_Server = Automatic
    }
}
