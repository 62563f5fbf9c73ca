/*
 * Pairs one stock fiche header with its list of stock lines as a single object. Both start null,
 * so callers have to assign them before reading members through them.
 */
using System.Collections.Generic;

namespace SoldaVel.EntityMain.lorlarixProcess.Stock
{
    public class STOCKFICHE
    {
        public STOCKFICHE()
        {
            StockFiche = null;
            StockLine = null;
        }
        #region PROPERTY
        eTempStockFiche _StockFiche;

        List<eTempStockLine> _StockLine;
        #endregion

        #region GETTER SETTER
        public eTempStockFiche StockFiche
        {
            get
            {
                return _StockFiche;

            }
            set
            {
                _StockFiche = value;
            }
        }
        /// <summary>
        /// The list is handed out by reference, so adding or removing lines through the getter
        /// changes this object's lines.
        /// </summary>
        public List<eTempStockLine> StockLine
        {
            get
            {
                return _StockLine;
            }
            set
            {
                _StockLine = value;
            }
        }
        #endregion
       
    }
}
