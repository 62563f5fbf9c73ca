/*
 * Bundles one eCustomerCardDefination with five lists: addresses, authorized entries, two lists of
 * eCustomerLastPrice and analysis rows. The setters keep the caller's list references, so changes
 * made to a list after assignment show through the card.
 */
using System.Collections.Generic;
using SoldaVel.EntityMain.Stock;

namespace SoldaVel.EntityMain.Customer.CARD
{
    public class eCustomerCard
    {
        private eCustomerCardDefination _CardDefination;
        private List<eCustomerAddress> _Address;
        private List<eCustomerAuthorized> _Authorized;
        private List<eCustomerLastPrice> _Top5Products;
        private List<eCustomerLastPrice> _SalesPerMonth;
        private List<eCustomerAnalyze> _CustomerAnalyzeList;
        
        /// <summary>
        /// Sets all six references to null through the properties. Every list must therefore be
        /// assigned before items are added, and readers must check for null. Nothing here limits
        /// how many items Top5Products holds.
        /// </summary>
        public eCustomerCard()
        {
            this.CardDefination = null;
            this.Address = null;
            this.Authorized = null;
            this.Top5Products = null;
            this.SalesPerMonth = null;
            this.CustomerAnalyzeList = null;
        }

        public eCustomerCardDefination CardDefination
        {
            get { return _CardDefination; }
            set { _CardDefination = value; }
        }

        public List<eCustomerAddress> Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public List<eCustomerAuthorized> Authorized
        {
            get { return _Authorized; }
            set { _Authorized = value; }
        }

        public List<eCustomerLastPrice> Top5Products
        {
            get { return _Top5Products; }
            set { _Top5Products = value; }
        }

        public List<eCustomerLastPrice> SalesPerMonth
        {
            get { return _SalesPerMonth; }
            set { _SalesPerMonth = value; }
        }

        public List<eCustomerAnalyze> CustomerAnalyzeList
        {
            get { return _CustomerAnalyzeList; }
            set { _CustomerAnalyzeList = value; }
        }
    }
}
