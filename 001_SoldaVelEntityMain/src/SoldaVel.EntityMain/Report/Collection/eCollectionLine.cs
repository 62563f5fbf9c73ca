/*
 * Plain data row for one collection line: description, bank name and branch, account and cheque
 * numbers, due date, amount with a text form of it, and a currency code and amount.
 */
using System;

namespace SoldaVel.EntityMain.Report.Collection
{
    public class eCollectionLine
    {
        public string Aciklama { get; set; }
        public string BankaAd { get; set; }
        public string BankaSube { get; set; }
        public string HesapNo { get; set; }
        public string CekNo { get; set; }
        public DateTime VadeTarihi { get; set; }
        public double Tutar { get; set; }
        public string TutarYAZI { get; set; }
        public string DovizKodu { get; set; }
        public double DovizTutar { get; set; }
    }
}
