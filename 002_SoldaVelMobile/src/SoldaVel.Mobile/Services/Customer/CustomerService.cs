/*
 * Client calls for customer data: card lists and details, addresses, currencies, GPS coordinate
 * updates and card saves. Each method wraps sData.Company with its own parameters in an anonymous
 * object and hands it to a new ServiceObject<T>. That object's GetData call, with an integer
 * argument and a "Customer/..." route, yields the eOperationResult returned to the caller. Only
 * customerCardList changes its input, filling filter and Root fields from the signed-in user held
 * in sData.ActiveUser.
 */
using SoldaVel.EntityMain.Common.Company;
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.EntityMain.Currency;
using System.Threading.Tasks;

namespace SoldaVel.Mobile.Services.Customer
{
    public class CustomerService: WorkerBase
    {
        public async Task<eOperationResult<eCustomerCardDefination>> customerCardList(eCustomerCardSP Parameters)
        {
            eOperationResult<eCustomerCardDefination> _R = new eOperationResult<eCustomerCardDefination>();
            // When the user's customer criteria are active, the user's delegate, group, sector and
            // area codes and SQL query overwrite whatever the caller set in those five fields.
            // Otherwise the caller's values go out unchanged.
            if(sData.ActiveUser.UserDetail.isActiveCCriterias)
            {
                Parameters.DelegateCode = sData.ActiveUser.UserDetail.DelegateCode;
                Parameters.GroupCode = sData.ActiveUser.UserDetail.GroupCode;
                Parameters.SectorCode = sData.ActiveUser.UserDetail.SectorCode;
                Parameters.AreaCode = sData.ActiveUser.UserDetail.AreaCode;
                Parameters.SqlQuery = sData.ActiveUser.UserDetail.CSqlQuery;
            }
            // With RootTracking on, RootEnable is forced true and RootDate is set to today at
            // midnight. The order and off-Root flags copy the user's authorization settings, and
            // RootUserCode takes the user's code. With RootTracking off, all Root fields keep the
            // caller's values. SysUser is read only in this branch.
            if(sData.ActiveUser.AuthorizationDetail.RootTracking)
            {
                Parameters.RootEnable = true;
                Parameters.RootOrderEnable = sData.ActiveUser.AuthorizationDetail.OrderRootTracking;
                Parameters.RootUserCode = sData.ActiveUser.SysUser.Code;
                Parameters.RootDate = System.DateTime.Now.Date;
                Parameters.OffRootProcessEnable = sData.ActiveUser.AuthorizationDetail.OffRootProcess;
            }
            object _Parameters = new { MyCompany = sData.Company, MyParameters = Parameters };
            ServiceObject<eCustomerCardDefination> _Service = new ServiceObject<eCustomerCardDefination>();
            return await _Service.GetData(40, "Customer/CustomerList", _Parameters);
        }

        /// <summary>
        /// Builds a fresh eCustomerCardSP holding only CustomerCode, so none of the user filters or
        /// Root fields from customerCardList apply; customerCardDetail does the same.
        /// </summary>
        public async Task<eOperationResult<eCustomerAddress>> customerAddressList( string CustomerCode)
        {
            eOperationResult<eCustomerAddress> _R = new eOperationResult<eCustomerAddress>();
            eCustomerCardSP _Parameters0 = new eCustomerCardSP();
            _Parameters0.CustomerCode = CustomerCode;
            object _Parameters = new { MyCompany = sData.Company, MyParameters = _Parameters0 };
            ServiceObject <eCustomerAddress> _Service = new ServiceObject<eCustomerAddress>();
            return await _Service.GetData(60, "Customer/AddressList", _Parameters);
        }

        public async Task<eOperationResult<eCustomerCard>> customerCardDetail(string CustomerCode)
        {
            eOperationResult<eCustomerCard> _R = new eOperationResult<eCustomerCard>();
            eCustomerCardSP _Parameters0 = new eCustomerCardSP();
            _Parameters0.CustomerCode = CustomerCode;
            object _Parameters = new { MyCompany = sData.Company, MyParameters = _Parameters0 };
            ServiceObject<eCustomerCard> _Service = new ServiceObject<eCustomerCard>();
            return await _Service.GetData(60, "Customer/CustomerCardDetail", _Parameters);
        }

        /// <summary>
        /// Sends the caller's parameters untouched, unlike customerCardList, and expects an
        /// eCustomerAddress result.
        /// </summary>
        public async Task<eOperationResult<eCustomerAddress>> updateCustomerGPSCoordinates(eCustomerCardSP Parameters)
        {
            eOperationResult<eCustomerAddress> _R = new eOperationResult<eCustomerAddress>();
            object _Parameters = new { MyCompany = sData.Company, MyParameters = Parameters};
            ServiceObject<eCustomerAddress> _Service = new ServiceObject<eCustomerAddress>();
            return await _Service.GetData(60, "Customer/UpdateCustomerGPSCoordinates", _Parameters);
        }

        /// <summary>
        /// Here the card goes under the member name Customer rather than MyParameters.
        /// </summary>
        public async Task<eOperationResult<string>> saveCustomerCard(eCustomerCard Customer)
        {
            eOperationResult<string> _R = new eOperationResult<string>();
            object _Parameters = new { MyCompany = sData.Company, Customer = Customer};
            ServiceObject<string> _Service = new ServiceObject<string>();
            return await _Service.GetData(60, "Customer/SaveCustomerCard", _Parameters);
        }

        /// <summary>
        /// The code is sent directly as MyCustomerCode, not inside an eCustomerCardSP.
        /// </summary>
        public async Task<eOperationResult<eCurrencyCode>> customerCurrencyList(string CustomerCode)
        {
            eOperationResult<eCurrencyCode> _R = new eOperationResult<eCurrencyCode>();
            object _Parameters = new { MyCompany = sData.Company, MyCustomerCode = CustomerCode };
            ServiceObject<eCurrencyCode> _Service = new ServiceObject<eCurrencyCode>();
            return await _Service.GetData(60, "Customer/CustomerCurrencyList", _Parameters);
        }  
    }
}
