/*
 * Groups customer, branch, warehouse, address, salesman, document, status, date-range and version
 * values with a set of Boolean options into one object passed as a unit. There is no constructor,
 * so each string and the currency list start as null, each number as 0 and each flag as false.
 * Nothing checks that BeginDate comes before EndDate, that the dates follow any format, or that
 * CustomerCode and CustomerCode2 differ.
 */
using System;
using System.Collections.Generic;
using SoldaVel.EntityMain.Currency;

namespace SoldaVel.EntityMain.lorlarixProcess.Fiche
{
    public class eTempFicheParameters
    {
        public Int32 RefNo { get; set; }
        public String CustomerCode {get;set;}
        public String CustomerCode2 {get;set;}
        public Int32 BranchNo { get; set; }
        public Int32 WarehouseNR { get; set; }
        public Int32 AddressNo { get; set; }
        public String SalesmanCode{get;set;}
        public String PurchasemanCode { get; set; }
        public Int32 FicheSource{get;set;}
        public Int32 DOCUMENTTYPE { get; set; }
        public Int32 PurchaseOrSales{get;set;}
        public Int32 Status{get;set;}
        public String BeginDate{get;set;}
        public String EndDate{get;set;}
        public String DorlariaDocumentNumber { get; set; }
        public String DorlariaRecRefNo { get; set; }
        public Boolean OnlyOwnFiches { get; set; }
        public Int32 isEinvoiceCustomer { get; set; }
        public Boolean ForReport { get; set; }
        public Boolean ForOrderDelivery { get; set; }
        public Boolean RootEnabled { get; set; }
        public Boolean RootOrderEnabled { get; set; }
        public Int32 RootOrderNumber { get; set; }
        public Int32 DorlariaVersion { get; set; }
        /// <summary>
        /// Null unless the caller creates the list, so it must be assigned or checked before
        /// enumeration.
        /// </summary>
        public List<eCurrencyCode> CustomerCurrencyList { get; set; }
        public String DocumentSerial { get; set; }
        public Int32 DocumentNumber { get; set; }
        public Boolean NotShowInvoicedOrdersInList { get; set; }
    }
}
