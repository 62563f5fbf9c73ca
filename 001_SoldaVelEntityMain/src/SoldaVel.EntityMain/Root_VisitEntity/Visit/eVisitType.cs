/*
 * Visit type record with an integer ID and a text definition, each backed by a plain private
 * field.
 */
namespace SoldaVel.EntityMain.Root_VisitEntity.Visit
{
    public class eVisitType
    {
        private int _ID;
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Definition;
        public string Definition
        {
            get { return _Definition; }
            set { _Definition = value; }
        }

        /// <summary>
        /// Starts with ID 0 and an empty definition rather than null.
        /// </summary>
        public eVisitType()
        {
            this.ID = 0;
            this.Definition = "";
        }
    }
}
