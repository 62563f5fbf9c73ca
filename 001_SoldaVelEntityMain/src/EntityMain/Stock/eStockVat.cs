/*
 * Holds a Pointer int and a VatRate double, both starting at zero. Each field sits beside its
 * property, and nothing checks the rate's range or scale.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockVat
    {
        private int _Pointer;
        public int Pointer
        {
            get
            {
                return _Pointer;
            }
            set
            {
                _Pointer = value;
            }
        }

        private double _VatRate;
        public double VatRate
        {
            get
            {
                return _VatRate;
            }
            set
            {
                _VatRate = value;
            }
        }

        public eStockVat()
        {
            Pointer = 0;
            VatRate = 0.0;
        }
    }

}
