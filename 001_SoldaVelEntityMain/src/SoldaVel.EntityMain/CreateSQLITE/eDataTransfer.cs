using System.Collections.Generic;
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.User;

namespace SoldaVel.EntityMain.CreateSQLITE
{
    /// <summary>
    /// Carries the company, user, module names and the app folder to copy to the device. Nothing is
    /// set by default, so every member starts null until a caller fills it.
    /// </summary>
    public class eDataTransfer
    {
        /// <summary>
        /// Firma Bilgisi
        /// </summary>
        public eCompanyInfo Company { get; set; }

        public List<string> ModuleName { get; set; }
        
        /// <summary>
        /// Cihaza Aktarılacak Uygulama Klasörü
        /// </summary>
        public string UserDirectory { get; set; }

        /// <summary>
        /// Kullanıcı Bilgileri
        /// </summary>
        public eUser User { get; set; }
    }
}
