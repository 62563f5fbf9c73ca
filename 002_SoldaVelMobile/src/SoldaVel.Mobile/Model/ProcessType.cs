/*
 * Integer codes for process kinds, kept as plain constants.
 */
namespace SoldaVel.Mobile.Model
{
    public static class ProcessType
    {
        public const int FICHE = 0;
        public const int CUSTOMER = 1;
        public const int COLLECTION = 2;
        public const int VISIT = 3;
        /// <summary>
        /// STOCK shares the value 1 with CUSTOMER, so the two cannot be told apart by value.
        /// </summary>
        public const int STOCK = 1;
    }
}
