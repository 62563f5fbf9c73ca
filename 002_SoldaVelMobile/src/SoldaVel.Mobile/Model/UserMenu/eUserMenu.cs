/*
 * Stores a menu name and number as a SQLite table row. Because ID is an AutoIncrement primary key,
 * SQLite assigns it on insert rather than keeping the 0 set in the constructor.
 */
using SQLite;

namespace SoldaVel.Mobile.Model.UserMenu
{
    public class eUserMenu
    {
        private int _ID;
        private string _MenuName;
        private int _MenuNumber;

        public eUserMenu()
        {
            ID = 0;
            MenuName = "";
        }

        [PrimaryKey, AutoIncrement]
        public int ID { get => _ID; set => _ID = value; }
        public string MenuName { get => _MenuName; set => _MenuName = value; }
        public int MenuNumber { get => _MenuNumber; set => _MenuNumber = value; }
    }
}
