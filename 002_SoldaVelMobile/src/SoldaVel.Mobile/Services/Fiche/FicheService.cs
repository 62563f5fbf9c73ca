/*
 * Client calls for fiches, orders, offers, collections, stock fiches and common fiches. Every
 * method builds an anonymous payload and creates a ServiceObject<T> for the expected result type.
 * It then returns what GetData gives for an integer argument and a "Fiche/..." route, so callers
 * receive eOperationResult<T> straight from the service layer. Most payloads carry sData.Company,
 * but the ID-based common-fiche calls carry none. PrepareTempFiche adds the whole active user,
 * while ChangeFicheStatus and SaveStockFiche add the user's DorlariaUserNo. SaveStockFiche is the
 * only method that picks between two routes.
 */
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SoldaVel.EntityMain.Common.Order;

namespace SoldaVel.Mobile.Services.Fiche
{
    public class FicheService : WorkerBase
    {
        /// <summary>
        /// Adds no setup of its own; each call reads sData when it runs.
        /// </summary>
        public FicheService()
        {

        }

        /// <summary>
        /// The only call that sends sData.ActiveUser whole, next to the fiche parameters and
        /// company; the reply is a single eTempFiche.
        /// </summary>
        public async Task<eOperationResult<eTempFiche>> PrepareTempFiche(eTempFicheParameters Parameters)
        {
            eOperationResult<eTempFiche> _R = new eOperationResult<eTempFiche>();
            ServiceObject<eTempFiche> _Service = new ServiceObject<eTempFiche>();
            object _Parameters = new { MyFicheParameters = Parameters, MyCompany = sData.Company, activeUser = sData.ActiveUser };
            return await _Service.GetData(40, "Fiche/PrepareTempFiche", _Parameters);
        }

        /// <summary>
        /// Returns a list. The same eTempFicheParameters type also drives GetFICHE, GetStockFICHE,
        /// isFicheCancelled, StockFicheList and CommonFicheList, each under the member name
        /// MyFicheParameters and each with its own route.
        /// </summary>
        public async Task<eOperationResult<List<eTempFiche>>> FicheList(eTempFicheParameters Parameters)
        {
            eOperationResult<List<eTempFiche>> _R = new eOperationResult<List<eTempFiche>>();
            ServiceObject<List<eTempFiche>> _Service = new ServiceObject<List<eTempFiche>>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters};
            return await _Service.GetData(120, "Fiche/FicheList", _Parameters);
        }
     


        public async Task<eOperationResult<FICHE>> GetFICHE(eTempFicheParameters Parameters)
        {
            eOperationResult<FICHE> _R = new eOperationResult<FICHE>();
            ServiceObject<FICHE> _Service = new ServiceObject<FICHE>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters};
            return await _Service.GetData(60, "Fiche/GetFiche", _Parameters);
        }

        public async Task<eOperationResult<STOCKFICHE>> GetStockFICHE(eTempFicheParameters Parameters)
        {
            eOperationResult<STOCKFICHE> _R = new eOperationResult<STOCKFICHE>();
            ServiceObject<STOCKFICHE> _Service = new ServiceObject<STOCKFICHE>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters };
            return await _Service.GetData(60, "Fiche/GetStockFiche", _Parameters);
        }

        public async Task<eOperationResult<bool>> isFicheCancelled(eTempFicheParameters Parameters)
        {
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters };
            return await _Service.GetData(60, "Fiche/isFicheCancelled", _Parameters);
        }

        /// <summary>
        /// Posts the fiche under MyFiche and expects a FICHE back, while SaveCommonFiche posts the
        /// same payload shape to another route and expects only a bool.
        /// </summary>
        public async Task<eOperationResult<FICHE>> SaveFiche(FICHE Fiche)
        {
            eOperationResult<FICHE> _R = new eOperationResult<FICHE>();
            ServiceObject<FICHE> _Service = new ServiceObject<FICHE>();
            object _Parameters = new { MyFiche = Fiche, MyCompany = sData.Company  };
            return await _Service.GetData(120, "Fiche/SaveFiche", _Parameters);
        }

        /// <summary>
        /// Reads the user's DorlariaUserNo before the payload is built, so sData.ActiveUser.SysUser
        /// must be set or this throws. The whole list of confirm-or-close entries goes in one call,
        /// under MyList.
        /// </summary>
        public async Task<eOperationResult<bool>> ChangeFicheStatus(List<eOrderConfirmOrClose> ProcessList)
        {
            int _UserNumber = sData.ActiveUser.SysUser.DorlariaUserNo;
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { MyCompany = sData.Company, MyList = ProcessList, UserNumber = _UserNumber };
            return await _Service.GetData(60, "Fiche/ChangeFicheStatus", _Parameters);
        }

        /// <summary>
        /// DeleteOrder and DeleteOffer send the same company-plus-reference payload, with the
        /// reference as MyRefNo, and differ only by route.
        /// </summary>
        public async Task<eOperationResult<bool>> DeleteOrder(string RefNO)
        {
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { MyCompany = sData.Company, MyRefNo = RefNO };
            return await _Service.GetData(60, "Fiche/DeleteOrder", _Parameters);
        }

        public async Task<eOperationResult<bool>> DeleteOffer(string RefNO)
        {
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { MyCompany = sData.Company, MyRefNo = RefNO };
            return await _Service.GetData(60, "Fiche/DeleteOffer", _Parameters);
        }

        /// <summary>
        /// The collection travels under MyCollection; CollectionList below takes eCollectionSP
        /// parameters instead of eTempFicheParameters.
        /// </summary>
        public async Task<eOperationResult<COLLECTION>> SaveCollection(COLLECTION Collect)
        {
            eOperationResult<COLLECTION> _R = new eOperationResult<COLLECTION>();
            ServiceObject<COLLECTION> _Service = new ServiceObject<COLLECTION>();
            object _Parameters = new { MyCollection = Collect, MyCompany = sData.Company };
            return await _Service.GetData(60, "Fiche/SaveCollection", _Parameters);
        }

        public async Task<eOperationResult<List<COLLECTION>>> CollectionList(eCollectionSP Parameters)
        {
            ServiceObject<List<COLLECTION>> _Service = new ServiceObject<List<COLLECTION>>();
            object _Parameters = new { MyCompany = sData.Company, MyCollectionParameters = Parameters };
            return await _Service.GetData(120, "Fiche/CollectionList", _Parameters);
        }

        /// <summary>
        /// The payload, including the user's DorlariaUserNo, is built once and shared by both
        /// routes. Fiche.StockFiche must not be null, because its DOCUMENTTYPE picks the route.
        /// </summary>
        public async Task<eOperationResult<STOCKFICHE>> SaveStockFiche(STOCKFICHE Fiche)
        {
            eOperationResult<STOCKFICHE> _R = new eOperationResult<STOCKFICHE>();
            object _Parameters = new { MyFiche = Fiche, MyCompany = sData.Company, MyUser = sData.ActiveUser.SysUser.DorlariaUserNo};
            ServiceObject<STOCKFICHE> _Service = new ServiceObject<STOCKFICHE>();
            // A DOCUMENTTYPE of 25 goes to Fiche/SaveStockFiche; any other value, say 50, goes to
            // Fiche/SaveCountFicheToSoldaVel, with the same integer 120 in both calls. _R starts
            // as a blank result and is replaced by whichever call runs.
            if (Fiche.StockFiche.DOCUMENTTYPE == 25)
            {
                _R = await _Service.GetData(120, "Fiche/SaveStockFiche", _Parameters);
            }
            else
            {
                _R = await _Service.GetData(120, "Fiche/SaveCountFicheToSoldaVel", _Parameters);
            }
            return _R;
        }

        public async Task<eOperationResult<List<eTempStockFiche>>> StockFicheList(eTempFicheParameters Parameters)
        {
            eOperationResult<List<eTempStockFiche>> _R = new eOperationResult<List<eTempStockFiche>>();
            ServiceObject<List<eTempStockFiche>> _Service = new ServiceObject<List<eTempStockFiche>>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters };
            return await _Service.GetData(60, "Fiche/StockFicheList", _Parameters);
        }

        public async Task<eOperationResult<bool>> SaveCommonFiche(FICHE Fiche)
        {
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { MyFiche = Fiche, MyCompany = sData.Company };
            return await _Service.GetData(120, "Fiche/SaveCommonFiche", _Parameters);
        }

        /// <summary>
        /// UpdateCommonStatus, DeleteCommonFiche and GetCommonFiche identify the common fiche by
        /// its integer ID alone; their payloads carry no sData.Company.
        /// </summary>
        public async Task<eOperationResult<bool>> UpdateCommonStatus(int _ID, int _Status)
        {
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { ID = _ID, Status = _Status };
            return await _Service.GetData(60, "Fiche/UpdateCommonStatus", _Parameters);
        }

        public async Task<eOperationResult<bool>> DeleteCommonFiche(int _ID)
        {
            eOperationResult<bool> _R = new eOperationResult<bool>();
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            object _Parameters = new { ID = _ID };
            return await _Service.GetData(120, "Fiche/DeleteCommonFiche", _Parameters);
        }

        public async Task<eOperationResult<FICHE>> GetCommonFiche(int _ID)
        {
            eOperationResult<FICHE> _R = new eOperationResult<FICHE>();
            ServiceObject<FICHE> _Service = new ServiceObject<FICHE>();
            object _Parameters = new { ID = _ID };
            return await _Service.GetData(60, "Fiche/GetCommonFiche", _Parameters);
        }
   

        /// <summary>
        /// Unlike the ID-based common-fiche calls, the list call sends the company along with the
        /// parameters.
        /// </summary>
        public async Task<eOperationResult<List<eTempFiche>>> CommonFicheList(eTempFicheParameters Parameters)
        {
            eOperationResult<List<eTempFiche>> _R = new eOperationResult<List<eTempFiche>>();
            ServiceObject<List<eTempFiche>> _Service = new ServiceObject<List<eTempFiche>>();
            object _Parameters = new { MyCompany = sData.Company, MyFicheParameters = Parameters};
            return await _Service.GetData(120, "Fiche/CommonFicheList", _Parameters);
        }

    }
}
