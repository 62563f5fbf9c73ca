/*
 * Holds a reduced picture entry with only an ID and a picture source, which start as "" and 1.
 */
namespace SoldaVel.EntityMain.Picture
{
    public class ePictureServerTemp
    {
        /// <summary>
        /// These defaults match those of the local picture type for the two members they share.
        /// Neither getter replaces a null assigned later.
        /// </summary>
        public ePictureServerTemp()
        {
            ID = "";
            PICTURESOURCE = 1;

        }
        #region Property

        string _ID;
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
