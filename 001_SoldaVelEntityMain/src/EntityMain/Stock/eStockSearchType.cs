/*
 * Holds a company reference, an int Type and a Name, starting null, 0 and null.
 */
using System;
using SoldaVel.EntityMain.Common.Company;

namespace SoldaVel.EntityMain.Stock
{
    public class eStockSearchType
    {
        public eCompanyInfo Company { get; set; }
        public int Type { get; set; }
        public string Name { get; set; }
    }

}
