/*
 * Holds one discount row keyed by a stock code and a customer code, with a name and six
 * independent double rates. It performs no calculation, and the getters return stored values as
 * they are, so a null string set by a caller reads back as null.
 */
namespace SoldaVel.EntityMain.Common.Discount
{
    public class eDiscountMatris
    {

        private string _DISCSTOCKCODE;
        public string DISCSTOCKCODE
        {
            get { return _DISCSTOCKCODE; }
            set { _DISCSTOCKCODE = value; }
        }
        private string _DISCCUSTOMERCODE;
        public string DISCCUSTOMERCODE
        {
            get { return _DISCCUSTOMERCODE; }
            set { _DISCCUSTOMERCODE = value; }
        }
        private string _NAME;
        public string NAME
        {
            get { return _NAME; }
            set { _NAME = value; }
        }
        /// <summary>
        /// The six rates are separate slots with no range check, combination rule or ordering
        /// enforced here; 0 is the constructor default for every slot.
        /// </summary>
        private double _DISCOUNT1RATE;
        public double DISCOUNT1RATE
        {
            get { return _DISCOUNT1RATE; }
            set { _DISCOUNT1RATE = value; }
        }
        private double _DISCOUNT2RATE;
        public double DISCOUNT2RATE
        {
            get { return _DISCOUNT2RATE; }
            set { _DISCOUNT2RATE = value; }
        }
        private double _DISCOUNT3RATE;
        public double DISCOUNT3RATE
        {
            get { return _DISCOUNT3RATE; }
            set { _DISCOUNT3RATE = value; }
        }
        private double _DISCOUNT4RATE;
        public double DISCOUNT4RATE
        {
            get { return _DISCOUNT4RATE; }
            set { _DISCOUNT4RATE = value; }
        }
        private double _DISCOUNT5RATE;
        public double DISCOUNT5RATE
        {
            get { return _DISCOUNT5RATE; }
            set { _DISCOUNT5RATE = value; }
        }
        private double _DISCOUNT6RATE;
        public double DISCOUNT6RATE
        {
            get { return _DISCOUNT6RATE; }
            set { _DISCOUNT6RATE = value; }
        }

        /// <summary>
        /// Initialises both codes and the name to "" so a fresh row never exposes null strings.
        /// </summary>
        public eDiscountMatris()
        {
            this.DISCSTOCKCODE = "";
            this.DISCCUSTOMERCODE = "";
            this.NAME = "";
            this.DISCOUNT1RATE = 0;
            this.DISCOUNT2RATE = 0;
            this.DISCOUNT3RATE = 0;
            this.DISCOUNT4RATE = 0;
            this.DISCOUNT5RATE = 0;
            this.DISCOUNT6RATE = 0;
        }
    }
}
