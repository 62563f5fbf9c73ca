/*
 * Holds one locally kept picture entry: an ID, a stock reference, an order number and a picture
 * source. Each is a plain field behind a pass-through property, and the constructor gives each a
 * starting value.
 */
namespace SoldaVel.EntityMain.Picture
{
    public class ePictureLocalTemp
    {
        /// <summary>
        /// Strings start as "" rather than null and the source starts at 1. The getters have no
        /// null guard, so if null is assigned later, the property reads back null.
        /// </summary>
        public ePictureLocalTemp()
        {
            ID = "";
            STOCKREF = "";
            ORDERNR = 0;//default 0
            PICTURESOURCE = 1;

        }
        #region Property

        string _ID;
        string _STOCKREF;
        int _ORDERNR;
        int _PICTURESOURCE;
        #endregion
        #region Default Value

        #endregion
        #region Getter Setter

        public string ID
        {
            get
            {
                return _ID;

            }
            set
            {
                _ID = value;
            }

        }
        public string STOCKREF
        {
            get
            {
                return _STOCKREF;

            }
            set
            {
                _STOCKREF = value;
            }

        }
        public int ORDERNR
        {
            get
            {
                return _ORDERNR;
            }
            set
            {
                _ORDERNR = value;
            }

        }
        public int PICTURESOURCE
        {
            get
            {
                return _PICTURESOURCE;
            }
            set
            {
                _PICTURESOURCE = value;
            }

        }

 
        #endregion


    }
}
