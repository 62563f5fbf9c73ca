/*
 * Stock and picture calls to the server. Most requests start from CardParameters, which copies the
 * logged-in user's price and display settings and the open fiche's customer, warehouse and price
 * context from sData. Results therefore depend on that session state at the moment of the call.
 * Post wraps the parameters with the current company and sends them through ServiceObject. Methods
 * that return an eOperationResult pass it back as received, while the balance, picture-count and
 * picture-list methods parse ReturnData's text themselves and return null or 0 on failure.
 */
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using SoldaVel.EntityMain.Picture;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services.Stock
{
    public class StockService : WorkerBase
    {
        /// <summary>
        /// A null Code becomes an empty string. The callers here pass LineType 0 for stock cards
        /// and 1 for service cards. Fields skipped because there is no active user or fiche keep
        /// eStockCardSP's defaults.
        /// </summary>
        private eStockCardSP CardParameters(string Code, int LineType)
        {
            eStockCardSP Parameters = new eStockCardSP();
            Parameters.Code = Code ?? "";
            Parameters.LineType = LineType;
            if (sData.ActiveUser != null)
            {
                Parameters.PriceListNo = sData.ActiveUser.UserDetail.PriceListNo;
                Parameters.ShowSalesPriceInCardList = sData.ActiveUser.AuthorizationDetail.ShowSalesPriceInCardList;
                Parameters.UseSalesCondition = sData.ActiveUser.GeneralSettings.UseSalesCondition;
                Parameters.CombineSameCode = sData.ActiveUser.GeneralSettings.CombineSameCode;
                Parameters.GetStockPicture = sData.ActiveUser.GeneralSettings.GetStockPictures;
            }
            // Customer, warehouse, price-list, discount, purchase/sales and return values come
            // only from sData.ActiveFiche, so a call made with no open fiche leaves these fields
            // unset.
            if (sData.ActiveFiche != null)
            {
                Parameters.CustomerCode = sData.ActiveFiche.CustomerCode;
                Parameters.SalesOrPurchase = sData.ActiveFiche.PurchaseOrSales;
                Parameters.WarehouseNumber = sData.ActiveFiche.WarehouseNR;
                Parameters.RespCenterPriceListNo = sData.ActiveFiche.RespCenterPriceListNo;
                Parameters.CustomerPriceListNo = sData.ActiveFiche.CustomerPriceListNo;
                Parameters.CustomerDiscountCode = sData.ActiveFiche.CustomerDiscountCode;
                Parameters.NormalOrReturn = sData.ActiveFiche.NormalReturn;
            }
            return Parameters;
        }

        /// <summary>
        /// Wraps any parameter object as { MyCompany, MyParameters } before posting; the timeout is
        /// in seconds.
        /// </summary>
        private async Task<eOperationResult<T>> Post<T>(double Timeout, string ServiceType, object Parameters)
        {
            object _Parameters = new { MyCompany = sData.Company, MyParameters = Parameters };
            ServiceObject<T> _Service = new ServiceObject<T>();
            return await _Service.GetData(Timeout, ServiceType, _Parameters);
        }

        public async Task<eOperationResult<eStockCard>> stockCardList(string Code)
        {
            return await Post<eStockCard>(60, "Stock/StockCardList", CardParameters(Code, 0));
        }

        public async Task<eOperationResult<eStockCard>> serviceCardList(string Code)
        {
            return await Post<eStockCard>(60, "Stock/ServiceCardList", CardParameters(Code, 1));
        }

        public async Task<eOperationResult<eStockCard>> stockCardListByGroup(string MainGroupCode, string SubGroupCode)
        {
            // Group lists search with an empty code, and null group codes are sent as empty
            // strings.
            eStockCardSP Parameters = CardParameters("", 0);
            Parameters.MainGroup = MainGroupCode ?? "";
            Parameters.SubGroup = SubGroupCode ?? "";
            return await Post<eStockCard>(60, "Stock/StockCardListByGroup", Parameters);
        }

        public async Task<eOperationResult<eStockCard>> GetStockCard(string ItemCode)
        {
            return await Post<eStockCard>(60, "Stock/GetStockCard", CardParameters(ItemCode, 0));
        }

        public async Task<eOperationResult<eStockCard>> GetServiceCard(string ItemCode)
        {
            return await Post<eStockCard>(60, "Stock/GetServiceCard", CardParameters(ItemCode, 1));
        }

        public async Task<eOperationResult<eStockCard>> GetStockCardByBarcode(string Barcode)
        {
            // The barcode goes in BarcodeCode with Code left empty; a null barcode is sent as an
            // empty string.
            eStockCardSP Parameters = CardParameters("", 0);
            Parameters.BarcodeCode = Barcode ?? "";
            return await Post<eStockCard>(60, "Stock/GetStockCardByBarcode", Parameters);
        }

        public async Task<eStockBalance> GetItemWarehouseBalance(eStockBalanceSP Parameters)
        {
            // The call is typed as eStockBalance, yet the returned value is parsed again from
            // ReturnData's text. A failed call or missing data returns null, and the server's
            // message is not passed on.
            eOperationResult<eStockBalance> result = await Post<eStockBalance>(30, "Stock/GetItemWarehouseBalance", Parameters);
            if (result.IsSucceeded && result.ReturnData != null)
                return JsonConvert.DeserializeObject<eStockBalance>(result.ReturnData.ToString());
            return null;
        }

        public async Task<eOperationResult<eStockBalance>> GetAllWarehouseBalanceForItem(string ItemCode)
        {
            return await Post<eStockBalance>(60, "Stock/GetAllWarehouseBalanceForItem", CardParameters(ItemCode, 0));
        }

        public async Task<eOperationResult<eStockCard>> StockCardDetail(string Code)
        {
            eStockCardSP Parameters = CardParameters(Code, 0);
            Parameters.isDetailPage = true;
            return await Post<eStockCard>(60, "Stock/StockCardDetail", Parameters);
        }

        public async Task<eOperationResult<eStockBarcode>> BarcodeList(string ItemCode)
        {
            return await Post<eStockBarcode>(60, "Stock/BarcodeList", CardParameters(ItemCode, 0));
        }

        public async Task<eOperationResult<string>> SaveBarcode(eStockBarcode Barcode)
        {
            return await Post<string>(60, "Stock/SaveBarcode", Barcode);
        }

        private static string DeviceID()
        {
            // Device key sent with the picture calls: the device id with a fixed prefix, so id
            // 'X1' gives 'lorlarixX1'.
            return "lorlarix" + CrossDeviceInfo.Current.Id;
        }

        public async Task<eOperationResult<bool>> SavePictureRefFromDevice(List<string> RefNumbers, int PictureSource)
        {
            // Built by hand instead of through Post, but in the same { MyCompany, MyParameters }
            // shape; a null RefNumbers is sent as an empty list.
            object _Parameters = new { MyCompany = sData.Company, MyParameters = new { DEVICE_ID = DeviceID(), PICTURESOURCE = PictureSource, RefNumbers = RefNumbers ?? new List<string>() } };
            ServiceObject<bool> _Service = new ServiceObject<bool>();
            return await _Service.GetData(120, "Stock/SavePictureRefFromDevice", _Parameters);
        }

        /// <summary>
        /// Changes and returns the caller's own object. Company falls back to sData.Company only
        /// when it is null, and DEVICE_ID is set only when it is blank, so values the caller filled
        /// in are kept.
        /// </summary>
        private eStockPictureSP PictureParameters(eStockPictureSP Parameters)
        {
            Parameters.Company = Parameters.Company ?? sData.Company;
            if (string.IsNullOrWhiteSpace(Parameters.DEVICE_ID))
                Parameters.DEVICE_ID = DeviceID();
            return Parameters;
        }

        public async Task<int> GetPictureCount(eStockPictureSP Parameters)
        {
            eOperationResult<int> result = await Post<int>(60, "Stock/GetPictureCount", PictureParameters(Parameters));
            // A failed call and a real count of zero both return 0, so callers can't tell them
            // apart.
            if (result.IsSucceeded && result.ReturnData != null)
                return JsonConvert.DeserializeObject<int>(result.ReturnData.ToString());
            return 0;
        }

        public async Task<List<eStockPicture>> StockPictureList(eStockPictureSP Parameters)
        {
            // Post is typed with a single eStockPicture, but ReturnData's text is parsed as a
            // list. The 180-second timeout is the longest in this class.
            eOperationResult<eStockPicture> result = await Post<eStockPicture>(180, "Stock/StockPictureList", PictureParameters(Parameters));
            if (result.IsSucceeded && result.ReturnData != null)
                return JsonConvert.DeserializeObject<List<eStockPicture>>(result.ReturnData.ToString());
            return null;
        }

        public async Task<List<ePictureServerTemp>> GetPictureRefFromServer(eStockPictureSP Parameters)
        {
            eOperationResult<ePictureServerTemp> result = await Post<ePictureServerTemp>(120, "Stock/GetPictureRefFromServer", PictureParameters(Parameters));
            // Same list parsing as StockPictureList; null means the call failed or returned no
            // data.
            if (result.IsSucceeded && result.ReturnData != null)
                return JsonConvert.DeserializeObject<List<ePictureServerTemp>>(result.ReturnData.ToString());
            return null;
        }
    }
}
