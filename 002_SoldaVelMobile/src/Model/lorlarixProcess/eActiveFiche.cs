using SoldaVel.EntityMain.Currency;
using System.Collections.Generic;

namespace SoldaVel.Mobile.Model.lorlarixProcess
{
    public class eActiveFiche
    {
        public int FicheID { get; set; }          //Fiche ID
        public int Source { get; set; }           //Sipariş Elemanı (0-Plasiyer,1-Müşteri)
        public int DocumentType { get; set; }     //Döküman Tipi (0-Sipariş,1-İrsaliye,2-Fatura)
        public int PurchaseOrSales { get; set; }  //Alış-Satış
        public string CustomerCode { get; set; }   //Müşteri Kodu
        public string CustomerSpecode { get; set; }//Sipariş elemanı müşteri ise Müşteri Özel Kodu
        public int WarehouseNR { get; set; }      //Depo Numarası
        public List<eCurrencyCode> CustomerCurrencyList { get; set; }    //Müşteri Döviz Listesi
        public string DocumentSerial { get; set; } //Döküman Seri No
        public int RespCenterPriceListNo { get; set; } //Sorumluluk Merkezi Satış Liste No
        public int CustomerPriceListNo { get; set; } //Müşteri Satış Liste No
        public string CustomerDiscountCode { get; set; } // Müşteri iskonto Kodu
        /// <summary>
        /// -1 -- OrderNormalReturn
        /// 1  -- ReceiptingOrderNormalReturn
        /// 2  -- SendOrderNormalReturn (ParityOrder)
        /// 0  -- NonRelatedOrder
        /// </summary>
        public int NormalReturn { get; set; }
    }

}
