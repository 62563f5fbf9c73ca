/*
 * Menu kinds with explicit numbers, so casts to and from int stay fixed.
 */
namespace SoldaVel.Mobile.Model.UserMenu
{
    public enum eMenuType
    {
        MainMenu = 0,
        SubMenu = 1,
        ReportMenu = 2
    }
}
