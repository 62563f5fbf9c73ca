/*
 * Holds a group code, a name and a main-group code, all starting empty. Each getter returns "" for
 * a null field without writing it back, so the stored value stays null until set again.
 */
namespace SoldaVel.EntityMain.Stock
{
    public class eStockGroup
    {
        private string _CODE;
        private string _NAME;
        private string _MAINGROUP;
        
        public eStockGroup()
        {
            CODE = "";
            NAME = "";
            MAINGROUP = "";
        }
        
        public string CODE 
        {
            get
    		{
    			// Setting null and reading back gives "", never null.
    			if (_CODE != null)
    			{
    				return _CODE;
    			}
    			return "";
    		}
    		set
    		{
    			_CODE = value;
    		}
        }
        
        public string NAME 
        {
            get
    		{
    			if (_NAME != null)
    			{
    				return _NAME;
    			}
    			return "";
    		}
    		set
    		{
    			_NAME = value;
    		}
        }
        
        public string MAINGROUP 
        {
            get
    		{
    			if (_MAINGROUP != null)
    			{
    				return _MAINGROUP;
    			}
    			return "";
    		}
    		set
    		{
    			_MAINGROUP = value;
    		}
        }
    }

}
