/*
 * Bundles a temporary fiche header with its item lines and discounts as three auto-properties,
 * each null until assigned.
 */
using System.Collections.Generic;
using SoldaVel.EntityMain.lorlarixProcess.ItemLine;

namespace SoldaVel.EntityMain.lorlarixProcess.Fiche
{
    public class FICHE
    {
        public eTempFiche FicheHeader { get; set; }
        public List<eTempItemLine> FicheLines { get; set; }
        public List<eDiscount> Discounts { get; set; }
    }
}
