/*
 * Pairs one collection fiche header with its list of collection fiche lines. Both properties are
 * plain accessors over backing fields, so nothing links, copies or checks the two parts; a caller
 * fills them after construction and reads them back as stored.
 */
using System.Collections.Generic;

namespace SoldaVel.EntityMain.lorlarixProcess.Collection
{
    public class COLLECTION
    {
        #region Properties

        private eCollectionFiche _FicheHeader;
        private List<eCollectionFicheLine> _FicheLines;
        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public COLLECTION()
        {
            // Both parts start as null rather than as an empty object or list, so code reading
            // FicheLines must assign or null-check it before iterating.
            this.FicheHeader = null;
            this.FicheLines = null;
        }

        public eCollectionFiche FicheHeader
        {
            get
            {
                return _FicheHeader;
            }

            set
            {
                _FicheHeader = value;
            }
        }

        public List<eCollectionFicheLine> FicheLines
        {
            get
            {
                return _FicheLines;
            }

            set
            {
                _FicheLines = value;
            }
        }
    }
}
