/*
 * Pairs a module string with a serial string. Both start empty, and the setters accept any value,
 * including null.
 */
namespace SoldaVel.EntityMain.User
{
    public class eDocumentSerial
    {
        private string _Module;
        private string _Serial;

        public eDocumentSerial()
        {
            Module = "";
            Serial = "";
        }

        public string Module
        {
            get { return _Module; }
            set { _Module = value; }
        }

        public string Serial
        {
            get { return _Serial; }
            set { _Serial = value; }
        }

    }
}
