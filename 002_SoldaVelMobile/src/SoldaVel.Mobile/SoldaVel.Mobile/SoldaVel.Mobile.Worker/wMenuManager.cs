/*
 * Menu click handlers that each take a tap on a menu entry and push the screen that carries that
 * workflow forward. The document handlers for invoices, waybills, orders and offers share one
 * path: they clear sData.ActiveFiche, stop with a short message if sData.isWorkingDateCorrect
 * fails, and fill an eTempFicheParameters. They then ask the local database for an unfinished
 * document that matches it, and either resume that document through sData.SetActiveFiche and
 * pageFiche or open CustomerCardList so a new one can be started. The list handlers set only
 * FicheSource and Status and hand them to a list page, and the report handlers build a fresh
 * eReportParameter from a card or earlier parameters plus a ReportName. All shared state is read
 * from or written to sData, mainly ActiveFiche and ActiveUser.
 */
using SoldaVel.EntityMain.Customer.CARD;
using SoldaVel.EntityMain.Report;
using SoldaVel.EntityMain.Stock;
using SoldaVel.Mobile.Helper;
using SoldaVel.Mobile.Model;
using SoldaVel.Mobile.Model.lorlarixProcess.Collection;
using SoldaVel.Mobile.Model.lorlarixProcess.Fiche;
using SoldaVel.Mobile.Model.lorlarixProcess.Stock;
using SoldaVel.Mobile.Model.Visit;
using SoldaVel.Mobile.SQLiteManager.Collection;
using SoldaVel.Mobile.SQLiteManager.Fiche;
using SoldaVel.Mobile.SQLiteManager.General;
using SoldaVel.Mobile.SQLiteManager.Visit;
using SoldaVel.Mobile.Views.Collection;
using SoldaVel.Mobile.Views.Currency;
using SoldaVel.Mobile.Views.Customers;
using SoldaVel.Mobile.Views.Fiche;
using SoldaVel.Mobile.Views.Fiche.Search;
using SoldaVel.Mobile.Views.Main;
using SoldaVel.Mobile.Views.OrderDelivery;
using SoldaVel.Mobile.Views.OrderDelivery.Fiche;
using SoldaVel.Mobile.Views.OrderDelivery.OrderConfirm;
using SoldaVel.Mobile.Views.Report;
using SoldaVel.Mobile.Views.Report.DailySummary;
using SoldaVel.Mobile.Views.Report.Reports;
using SoldaVel.Mobile.Views.Stock;
using SoldaVel.Mobile.Views.Stock.Barcode;
using SoldaVel.Mobile.Views.Stock.StockFiche;
using SoldaVel.Mobile.Views.Stock.StockFiche.Search;
using SoldaVel.Mobile.Views.Transfer;
using SoldaVel.Mobile.Views.Visit;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.SfBusyIndicator.XForms;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Worker.Menu
{
    /// <summary>
    /// Stateless apart from what WorkerBase and sData hold: every handler builds its own parameter
    /// objects and opens and disposes its own local database objects, so handlers can be called in
    /// any order.
    /// </summary>
    public class wMenuManager : WorkerBase
    {              
        #region Sales Invoice
        /// <summary>
        /// Satış faturaları modülünden iş akışına başlıyoruz
        /// </summary>
        /// <param name="Navigation"></param>
        /// <returns></returns>
        public async Task SalesInvoice_OnClick(INavigation Navigation)
        {
			// Cleared before the working-date check and the lookup. If the check fails, no
			// document is found, or SetActiveFiche refuses the found one, the next screen
			// therefore never sees a document left over from an earlier workflow.
			sData.ActiveFiche = null;

			// Filled by isWorkingDateCorrect. Its Message is the text shown to the user when the
			// check returns false.
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				// Yields once for 50 ms before ShortMessage runs. The method then returns without
				// pushing any page, so the user stays on the menu.
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			// One parameter object serves two purposes: it is the lookup key for an unfinished
			// document, and it is carried into CustomerCardList so a new document gets the same
			// settings.
			eTempFicheParameters p = new eTempFicheParameters();
			using (FicheLocalDB ficheDB = new FicheLocalDB())
			{
				using (GeneralLocalDB generalDB = new GeneralLocalDB())
				{
					// FicheSource 1 with PurchaseOrSales 1 and DOCUMENTTYPE 63 selects this menu's
					// kind of document. PurchInvoice_OnClick uses the same FicheSource with
					// DOCUMENTTYPE 0 and PurchaseOrSales 0, so changing these values moves the
					// handler onto another document family.
					p.FicheSource = 1;
					p.DOCUMENTTYPE = 63;
					// Dereferences ActiveUser.UserDetail.Salesman and .Purchaseman with no null
					// check, so a logged-in user carrying both records is a precondition of every
					// document handler here.
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 1;

					// Returns the unfinished temporary document that matches p, or null when none
					// exists. Only one of the two branches below runs.
					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						// When SetActiveFiche returns false, nothing is pushed and control leaves
						// both using blocks. The tap then ends silently with ActiveFiche still
						// cleared.
						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// No unfinished document exists, so the user first picks a customer.
						// ProcessType.FICHE tells the list that the selection starts a document,
						// and p carries the document settings; -1 is passed through as the third
						// argument.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
			
		}
        #endregion

        #region Purch Invoice
        /// <summary>
        /// Alış faturaları modülünden iş akışına başlıyoruz
        /// </summary>
        /// <param name="Navigation"></param>
        /// <returns></returns>
        public async Task PurchInvoice_OnClick(INavigation Navigation)
        {
			// Same flow as SalesInvoice_OnClick; only the parameter values set below differ.
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (FicheLocalDB ficheDB = new FicheLocalDB())
			{
				using (GeneralLocalDB generalDB = new GeneralLocalDB())
				{
					p.FicheSource = 1;
					// DOCUMENTTYPE 0 and PurchaseOrSales 0 distinguish this lookup from the sales
					// invoice one, which shares FicheSource 1.
					p.DOCUMENTTYPE = 0;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 0;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						// A false result again leaves the user on the menu without any message.
						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// The customer list receives the purchase parameters, so a document
						// started from it carries PurchaseOrSales 0.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
        #endregion

        /// <summary>
        /// Opens the invoice list filtered by status. This handler is gated by the working-date
        /// check and passes Status 1, and the same number is given as SearchFicheList's second
        /// argument.
        /// </summary>
        public async Task WaitingInvoice_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			// Only FicheSource and Status are set; the salesman fields and DOCUMENTTYPE keep the
			// defaults of a new eTempFicheParameters.
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 1;
			p.Status = 1;
			await Navigation.PushAsync(new SearchFicheList(p, 1));
		}

        /// <summary>
        /// Same as WaitingInvoice_OnClick with Status 2 and list mode 2. It is also gated by the
        /// working-date check.
        /// </summary>
        public async Task UntransfrerredInvoice_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 1;
			p.Status = 2;
			await Navigation.PushAsync(new SearchFicheList(p, 2));
		}

        /// <summary>
        /// Status 3 list for invoices. Unlike the Status 1 and 2 handlers, it opens even when the
        /// working-date check would fail, because no check is made.
        /// </summary>
        public async Task CompletedInvoice_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 1;
			p.Status = 3;
			await Navigation.PushAsync(new SearchFicheList(p, 3));
		}

        /// <summary>
        /// Status 4 list for invoices. It has no working-date check either.
        /// </summary>
        public async Task CommonInvoice_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 1;
			p.Status = 4;
			await Navigation.PushAsync(new SearchFicheList(p, 4));
		}

		#region SalesWaybill
		/// <summary>
		/// Satış irsaliyeleri modülünden iş akışına başlıyoruz
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async Task SalesWaybill_OnClick(INavigation Navigation)
        {
			// Waybill counterpart of SalesInvoice_OnClick. The shared ActiveFiche is cleared first
			// for the same reason.
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (FicheLocalDB ficheDB = new FicheLocalDB())
			{
				using (GeneralLocalDB generalDB = new GeneralLocalDB())
				{
					// FicheSource 2 marks waybills. Together with DOCUMENTTYPE 1 and
					// PurchaseOrSales 1 it keys the sales-side lookup, while PurchWaybill_OnClick
					// uses DOCUMENTTYPE 13 and PurchaseOrSales 0.
					p.FicheSource = 2;
					p.DOCUMENTTYPE = 1;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 1;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// Starts a new waybill via customer selection, carrying the waybill
						// parameters in p.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
        #endregion

        #region PurchWaybill
        /// <summary>
        /// Alış irsaliyeleri modülünden iş akışına başlıyoruz
        /// </summary>
        /// <param name="Navigation"></param>
        /// <returns></returns>
        public async Task PurchWaybill_OnClick(INavigation Navigation)
        {
			// Purchase waybill entry; the flow matches SalesWaybill_OnClick.
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (FicheLocalDB ficheDB = new FicheLocalDB())
			{
				using (GeneralLocalDB generalDB = new GeneralLocalDB())
				{
					// Same FicheSource 2 as sales waybills. DOCUMENTTYPE 13 and PurchaseOrSales 0
					// keep the two from resuming each other's unfinished document.
					p.FicheSource = 2;
					p.DOCUMENTTYPE = 13;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 0;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// The customer list receives the purchase waybill parameters.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
        #endregion

        #region WaitingWaybill
        /// <summary>
        /// Waybill list filtered to Status 1. It is gated by the working-date check, and the mode
        /// argument mirrors the status value.
        /// </summary>
        public async Task WaitingWaybill_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 2;
			p.Status = 1;
			await Navigation.PushAsync(new SearchFicheList(p, 1));
		}
        #endregion

        #region UntransfrerredWaybill
        /// <summary>
        /// Waybill list filtered to Status 2, also date-gated.
        /// </summary>
        public async Task UntransfrerredWaybill_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 2;
			p.Status = 2;
			await Navigation.PushAsync(new SearchFicheList(p, 2));
		}
		#endregion

		#region CompletedWaybill
		/// <summary>
		/// Waybill list for Status 3, opened without a working-date check.
		/// </summary>
		public async Task CompletedWaybill_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 2;
			p.Status = 3;
			await Navigation.PushAsync(new SearchFicheList(p, 3));
		}
        #endregion

        #region CommonWaybill
        /// <summary>
        /// Waybill list for Status 4, opened without a working-date check.
        /// </summary>
        public async Task CommonWaybill_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 2;
			p.Status = 4;
			await Navigation.PushAsync(new SearchFicheList(p, 4));
		}
		#endregion

		#region SalesOrder
		/// <summary>
		/// Sales order entry with the same resume-or-start flow. The two using blocks are nested in
		/// the opposite order from the invoice handlers, so they are disposed in the opposite order
		/// too.
		/// </summary>
		public async Task SalesOrder_OnClick(INavigation Navigation)
        {
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (GeneralLocalDB generalDB = new GeneralLocalDB())
			{
				using (FicheLocalDB ficheDB = new FicheLocalDB())
				{
					// FicheSource 3 marks orders. DOCUMENTTYPE 0 with PurchaseOrSales 1 keys the
					// sales side, and PurchOrder_OnClick uses DOCUMENTTYPE 1 with PurchaseOrSales
					// 0.
					p.FicheSource = 3;
					p.DOCUMENTTYPE = 0;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 1;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// A new order begins with customer selection, carrying p.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
        #endregion

        #region PurchOrder
        /// <summary>
        /// Purchase order entry; the structure matches the invoice handlers.
        /// </summary>
        public async Task PurchOrder_OnClick(INavigation Navigation)
        {
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (FicheLocalDB ficheDB = new FicheLocalDB())
			{
				using (GeneralLocalDB generalDB = new GeneralLocalDB())
				{
					// These values must differ from SalesOrder_OnClick's in DOCUMENTTYPE or
					// PurchaseOrSales, otherwise both menus would resume the same unfinished
					// order.
					p.FicheSource = 3;
					p.DOCUMENTTYPE = 1;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 0;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// The customer list receives the purchase order parameters.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
        #endregion

        #region OrderConfirm
        /// <summary>
        /// Opens the confirmation screen for orders: FicheSource 3 with Status 4 and mode 1.
        /// OfferConfirm_OnClick reuses the same page with FicheSource 5 and mode 2.
        /// </summary>
        public async Task OrderConfirm_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 4;

			await Navigation.PushAsync(new OrderConfirm(p, 1));
		}
        #endregion

        #region Waiting
        /// <summary>
        /// Order list filtered to Status 1, gated by the working-date check.
        /// </summary>
        public async Task WaitingOrder_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 1;
			await Navigation.PushAsync(new SearchFicheList(p, 1));
		}
		#endregion

		#region UntransferredOrder
		/// <summary>
		/// Order list filtered to Status 2, gated by the working-date check.
		/// </summary>
		public async Task UntransferredOrder_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 2;
			await Navigation.PushAsync(new SearchFicheList(p, 2));
		}
        #endregion

        #region Completed
        /// <summary>
        /// Order list for Status 3 with list mode 3, opened without a working-date check.
        /// </summary>
        public async Task CompletedOrder_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 3;
			await Navigation.PushAsync(new SearchFicheList(p, 3));
		}

        /// <summary>
        /// Uses the same FicheSource 3 and Status 3 filter as CompletedOrder_OnClick. The only
        /// difference between the two screens is the mode value 5 passed to SearchFicheList.
        /// </summary>
        public async Task OrderTracking_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 3;
			await Navigation.PushAsync(new SearchFicheList(p, 5));
		}
        #endregion

        #region OrderDeliveryFiche
        /// <summary>
        /// Delivery entry for orders. It resumes an unfinished delivery document through
        /// pageDeliveryOrder, or else lists order documents to deliver from.
        /// </summary>
        public async Task OrderDelivery_OnClick(INavigation Navigation)
        {
			// Here the database object is opened before ActiveFiche is cleared and before the
			// working-date check. It is disposed on every return path, including the early return
			// after a failed check.
			using (OrderDeliveryLocalDB orderDB = new OrderDeliveryLocalDB())
			{
				sData.ActiveFiche = null;

				eOperationResult<bool> operationResult;
				if(!sData.isWorkingDateCorrect(out operationResult))
				{
					await Task.Delay(50);
					sData.ShortMessage(operationResult.Message);
					return;
				}

				// This handler sets no salesman or purchaseman codes. Only DOCUMENTTYPE is passed
				// to the lookup, and the other fields are used later by SetActiveFiche.
				eTempFicheParameters tempParameters = new eTempFicheParameters();
				tempParameters.FicheSource = 3;
				tempParameters.DOCUMENTTYPE = 0;
				tempParameters.PurchaseOrSales = 1;

				// Unlike FicheLocalDB, this lookup returns a FICHE wrapper and takes only the
				// document type. The header is reached through FicheHeader.
				FICHE Fiche = orderDB.isExistActiveFiche(tempParameters.DOCUMENTTYPE);
				if (Fiche != null)
				{
					// The customer code is copied from the found header into the parameters before
					// SetActiveFiche, so the resumed session is tied to that document's customer.
					tempParameters.CustomerCode = Fiche.FicheHeader.CUSTOMERCODE;
					if (await sData.SetActiveFiche(Fiche.FicheHeader, tempParameters))
					{
						// pageDeliveryOrder receives the whole FICHE, not just the header passed
						// to SetActiveFiche.
						await Navigation.PushAsync(new pageDeliveryOrder(Fiche));
						return;
					}
				}
				else
				{
					// Replaces the parameters with a fresh object, so DOCUMENTTYPE and
					// PurchaseOrSales set above do not reach OrderFicheList. Only FicheSource 3
					// and Status 0 are passed.
					tempParameters = new eTempFicheParameters();
					tempParameters.FicheSource = 3;
					tempParameters.Status = 0;
					await Navigation.PushAsync(new OrderFicheList(tempParameters));
				}
			}	
		}
        #endregion

        #region WaitingDeliveryOrder
        /// <summary>
        /// Order list for delivery filtered to Status 1. It uses OrderFicheList instead of
        /// SearchFicheList and is date-gated.
        /// </summary>
        public async Task WaitingDeliveryOrder_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 1;
			await Navigation.PushAsync(new OrderFicheList(p));
		}
        #endregion

        #region UncompletedDeliveryOrder
        /// <summary>
        /// Same as WaitingDeliveryOrder_OnClick with Status 2.
        /// </summary>
        public async Task UncompletedDeliveryOrder_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 2;
			await Navigation.PushAsync(new OrderFicheList(p));
		}
        #endregion

        #region CommonOrder
        /// <summary>
        /// Order list for Status 4 through SearchFicheList, without a working-date check.
        /// </summary>
        public async Task CommonOrder_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 3;
			p.Status = 4;
			await Navigation.PushAsync(new SearchFicheList(p, 4));
		}
        #endregion

        #region SalesOffer
        /// <summary>
        /// Sales offer entry with the same resume-or-start flow as orders.
        /// </summary>
        public async Task SalesOffer_OnClick(INavigation Navigation)
        {
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (GeneralLocalDB generalDB = new GeneralLocalDB())
			{
				using (FicheLocalDB ficheDB = new FicheLocalDB())
				{
					// FicheSource 5 marks offers. DOCUMENTTYPE 1 with PurchaseOrSales 1 keys the
					// sales side, and PurchOffer_OnClick uses DOCUMENTTYPE 0 with PurchaseOrSales
					// 0.
					p.FicheSource = 5;
					p.DOCUMENTTYPE = 1;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 1;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// A new offer begins with customer selection, carrying p.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
        #endregion

        #region PurchOffer
        /// <summary>
        /// Purchase offer entry mirroring SalesOffer_OnClick.
        /// </summary>
        public async Task PurchOffer_OnClick(INavigation Navigation)
        {
			sData.ActiveFiche = null;

			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			using (FicheLocalDB ficheDB = new FicheLocalDB())
			{
				using (GeneralLocalDB generalDB = new GeneralLocalDB())
				{
					// Keeps FicheSource 5 but flips DOCUMENTTYPE and PurchaseOrSales relative to
					// the sales offer, so each side resumes only its own unfinished offer.
					p.FicheSource = 5;
					p.DOCUMENTTYPE = 0;
					p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
					p.PurchasemanCode = sData.ActiveUser.UserDetail.Purchaseman.CODE;
					p.PurchaseOrSales = 0;

					eTempFiche Fiche = ficheDB.isExistActiveFiche(p);
					if (Fiche != null)
					{

						if (await sData.SetActiveFiche(Fiche, p))
						{
							await Navigation.PushAsync(new pageFiche(Fiche));
							return;
						}
					}
					else
					{
						// The customer list receives the purchase offer parameters.
						await Navigation.PushAsync(new CustomerCardList(ProcessType.FICHE, p, -1));
					}
				}
			}
		}
		#endregion

		#region OfferConfirm
		/// <summary>
		/// Confirmation screen for offers. OrderConfirm is reused with FicheSource 5, Status 4 and
		/// mode 2.
		/// </summary>
		public async Task OfferConfirm_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 5;
			p.Status = 4;

			await Navigation.PushAsync(new OrderConfirm(p,2));
		}
        #endregion

        #region WaitingOffer
        /// <summary>
        /// Offer list filtered to Status 1, date-gated.
        /// </summary>
        public async Task WaitingOffer_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 5;
			p.Status = 1;
			await Navigation.PushAsync(new SearchFicheList(p, 1));
		}
        #endregion

        #region UntransferredOffer
        /// <summary>
        /// Offer list filtered to Status 2, date-gated.
        /// </summary>
        public async Task UntransferredOffer_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 5;
			p.Status = 2;
			await Navigation.PushAsync(new SearchFicheList(p, 2));
		}
        #endregion

        #region CompletedOffer
        /// <summary>
        /// Offer list for Status 3, with no working-date check.
        /// </summary>
        public async Task CompletedOffer_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.FicheSource = 5;
			p.Status = 3;
			await Navigation.PushAsync(new SearchFicheList(p, 3));
		}
        #endregion

        #region OldCustomerVisit
        /// <summary>
        /// Visit entry for a customer chosen from the card list. An unfinished visit always takes
        /// priority over starting a new one.
        /// </summary>
        public async Task OldCustomerVisit_OnClick(INavigation Navigation)
        {
			// VisitLocalDB stays open across the awaits below and is disposed on every return
			// path, including the early return after a failed date check.
			using (VisitLocalDB v = new VisitLocalDB())
			{
				eOperationResult<bool> operationResult;
				if(!sData.isWorkingDateCorrect(out operationResult))
				{
					await Task.Delay(50);
					sData.ShortMessage(operationResult.Message);
					return;
				}

				eVisit visit = null;

				// Returns the unfinished visit or null. If one exists, the user is sent back into
				// it instead of choosing a customer.
				var tempVisit = v.isExistActiveVisit();
				if (tempVisit != null)
				{
					visit = tempVisit;

					// Awaits 50 ms on each side of the notice that an active visit record was
					// found, before VisitPage is pushed with that visit.
					await Task.Delay(50);
					sData.ShortMessage("Aktif ziyaret kaydı bulundu");
					await Task.Delay(50);
					await Navigation.PushAsync(new VisitPage(visit));
					return;
				}

				// No active visit: the customer list opens in VISIT mode with no fiche parameters,
				// and the visit is started from there.
				await Navigation.PushAsync(new CustomerCardList(ProcessType.VISIT, null, -1));
			}
		}
        #endregion

        #region NewCustomerVisit
        /// <summary>
        /// Starts a visit for a customer that has no existing account card. The handler asks for
        /// confirmation and prepares the visit itself instead of going through the customer list.
        /// </summary>
        public async Task NewCustomerVisit_OnClick(INavigation Navigation)
        {
			using (VisitLocalDB v = new VisitLocalDB())
			{
				eOperationResult<bool> operationResult;
				if(!sData.isWorkingDateCorrect(out operationResult))
				{
					await Task.Delay(50);
					sData.ShortMessage(operationResult.Message);
					return;
				}

				eVisit visit = null;

				// The same active-visit check as OldCustomerVisit_OnClick comes first, so an
				// unfinished visit is resumed and no confirmation is shown.
				var tempVisit = v.isExistActiveVisit();
				if (tempVisit != null)
				{
					visit = tempVisit;

					await Task.Delay(50);
					sData.ShortMessage("Aktif ziyaret kaydı bulundu");
					await Task.Delay(50);
					await Navigation.PushAsync(new VisitPage(visit));
					return;
				}

				// The navigation stack is copied to a list and searched for a page whose ToString
				// equals the full type name of MasterMainPage. That page hosts the alert; if it is
				// not on the stack, nothing is shown and no visit starts.
				var navigationStack = Navigation.NavigationStack?.ToList();
				if (navigationStack != null)
				{
					var masterMainPage = navigationStack.FirstOrDefault(x => x.ToString() == "SoldaVel.Mobile.Views.Main.MasterMainPage");
					if (masterMainPage != null)
					{
						// DisplayAlert returns true only for the continue button. Choosing the
						// other button ends the handler with no visit created and no message.
						if (await masterMainPage.DisplayAlert("UYARI !.", "MİKRO kayıtlarında bulunmayan bir cari hesap için ziyaret başlatıyorsunuz.\nDevam edilsin mi?", "Devam Et", "Vazgeç"))
						{
							// The visit is prepared with Status 0 and no customer code from a
							// card.
							eVisitSP tempVisitSP = new eVisitSP();
							tempVisitSP.CustomerCode = ""; //cari kart boş olarak başlat.
							tempVisitSP.Status = 0;
							// PrepareVisit reports success and the new visit through
							// eOperationResult. Only on success is VisitPage pushed; otherwise its
							// Message is shown and the user stays on the menu.
							eOperationResult<eVisit> visitResult = v.PrepareVisit(tempVisitSP);
							if (visitResult.IsSucceeded)
							{
								visit = visitResult.ReturnData as eVisit;
								await Task.Delay(50);

								await Navigation.PushAsync(new VisitPage(visit));
							}
							else
							{
								await Task.Delay(50);
								sData.ShortMessage(visitResult.Message);
							}
						}
					}
				}
			}
		}
        #endregion


        #region UntransferredVisit
        /// <summary>
        /// Visit list in mode 1. There is no working-date check and no active-visit check.
        /// </summary>
        public async Task UntransferredVisit_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new VisitListPage(1));
		}
        #endregion

        #region CompletedVisit
        /// <summary>
        /// Visit list in mode 2, also without checks.
        /// </summary>
        public async Task CompletedVisit_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new VisitListPage(2));
		}
        #endregion

        #region CustomerProcess
        /// <summary>
        /// Opens the customer list in CUSTOMER mode with no parameters. Nothing is cleared and no
        /// date check is made.
        /// </summary>
        public async Task CustomerProcess_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new CustomerCardList(ProcessType.CUSTOMER, null, -1));
		}
        #endregion

        #region Tahsilat
        /// <summary>
        /// Starts a collection. The page argument hosts the alert, and ind is a busy indicator that
        /// the caller may pass in or leave null.
        /// </summary>
        public async Task NewCollection_OnClick(INavigation Navigation, Page page, SfBusyIndicator ind)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				// The indicator is hidden only when one was given, so callers without an indicator
				// can pass null.
				if (ind != null)
					sData.hideIndicator(ind);

				sData.ShortMessage(operationResult.Message);
				return;
			}

			// The database object is disposed right after the lookup, before any await. No
			// connection stays open while alerts or navigation are pending.
			eCollectionFiche _TempFiche = null;
			using (CollectionLocalDB CLDB = new CollectionLocalDB())
			{
				_TempFiche = CLDB.GetActiveFiche();
			}

			// An unfinished collection fiche blocks starting a new one. The user is told to
			// complete it and is taken straight into it.
			if (_TempFiche != null)
			{
				if (ind != null)
					sData.hideIndicator(ind);

				await page.DisplayAlert("Uyarı !", _TempFiche.COLLECTION_HEADER + " fişi bulundu. Öncelikle bu fişi tamamlayın.", "Tamam");
				// pageCollection receives null and the found fiche's COLLECTIONTYPE. The type of
				// the existing fiche wins, even if it differs from the type this menu entry would
				// start.
				await Navigation.PushAsync(new pageCollection(null, _TempFiche.COLLECTIONTYPE));
			}
			else
			{
				// The third argument 1 sets what the new fiche will be; NewPayment_OnClick passes
				// 0 on the same path.
				await Navigation.PushAsync(new CustomerCardList(ProcessType.COLLECTION, null, 1));
			}
		}
		#endregion

		#region Odeme
		/// <summary>
		/// Same flow as NewCollection_OnClick. Both share one active-fiche lookup, so an unfinished
		/// collection also blocks starting a payment and the reverse.
		/// </summary>
		public async Task NewPayment_OnClick(INavigation Navigation, Page page, SfBusyIndicator ind)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				if (ind != null)
					sData.hideIndicator(ind);

				sData.ShortMessage(operationResult.Message);
				return;
			}

			eCollectionFiche _TempFiche = null;
			using (CollectionLocalDB CLDB = new CollectionLocalDB())
			{
				_TempFiche = CLDB.GetActiveFiche();
			}

			// Resumes the existing fiche with its own COLLECTIONTYPE, whatever kind it is.
			if (_TempFiche != null)
			{
				if (ind != null)
					sData.hideIndicator(ind);

				await page.DisplayAlert("Uyarı !", _TempFiche.COLLECTION_HEADER + " fişi bulundu. Öncelikle bu fişi tamamlayın.", "Tamam");
				await Navigation.PushAsync(new pageCollection(null, _TempFiche.COLLECTIONTYPE));
			}
			else
			{
				// Passes 0 as the third argument where NewCollection_OnClick passes 1.
				await Navigation.PushAsync(new CustomerCardList(ProcessType.COLLECTION, null, 0));
			}
		}
		#endregion

		#region UntransferredCollection
		/// <summary>
		/// Collection list in mode 1, gated by the working-date check.
		/// </summary>
		public async Task UntransferredCollection_OnClick(INavigation Navigation)
        {
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			await Navigation.PushAsync(new CollectionList(1));
		}
        #endregion

        #region CompletedCollection
        /// <summary>
        /// Collection list in mode 2, without a working-date check.
        /// </summary>
        public async Task CompletedCollection_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new CollectionList(2));
		}
        #endregion

        /// <summary>
        /// Passing null opens the stock report menu with no card preselected. The card-specific
        /// handlers further down build the parameter themselves.
        /// </summary>
        public async Task StockReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new StockReports(null));
		}

        /// <summary>
        /// null means no customer is preset. CustomerOrders_OnClick and its siblings below pass a
        /// filled parameter to the related report pages instead.
        /// </summary>
        public async Task CustomerReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new CustomerReports(null));
		}

        /// <summary>
        /// Invoice report menu without a preset customer. CustomerInvoice_OnClick pushes the same
        /// page with one.
        /// </summary>
        public async Task InvoiceReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new InvoiceReports(null));
		}

        /// <summary>
        /// Waybill report menu without a preset customer.
        /// </summary>
        public async Task WaybillReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new WaybillReports(null));
		}

        /// <summary>
        /// Order report menu without a preset customer.
        /// </summary>
        public async Task OrderReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new OrdersReports(null));
		}

        public async Task DailySummaryReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new DailyMain());
		}

        public async Task OtherReport_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new OtherReports());
		}

        /// <summary>
        /// Clears ActiveFiche before the item search, so STOCK mode does not see a sales or
        /// purchase document from another workflow.
        /// </summary>
        public async Task StockProcess_OnClick(INavigation Navigation)
        {
			sData.ActiveFiche = null;

			await Navigation.PushAsync(new SearchItem(ProcessType.STOCK));
		}

        /// <summary>
        /// Opens the barcode screen with no preset item.
        /// </summary>
        public async Task AddBarcode_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new AddBarcode(null));
		}

        #region WarehouseFiche
        /// <summary>
        /// Şube/depodan şubeye&amp;depoya sevk işlemlerini başlatıyoruz
        /// </summary>
        /// <param name="Navigation"></param>
        /// <returns></returns>
        public async Task WarehouseFiche_OnClick(INavigation Navigation)
        {
			// Transfer between branches or warehouses. Only this stock handler checks the working
			// date; CountFiche_OnClick does not.
			eOperationResult<bool> operationResult;
			if(!sData.isWorkingDateCorrect(out operationResult))
			{
				await Task.Delay(50);
				sData.ShortMessage(operationResult.Message);
				return;
			}

			eTempStockFiche Fiche = null;
			eTempFicheParameters p = new eTempFicheParameters();
			using (StockFicheLocalDB fDB = new StockFicheLocalDB())
			{
				// DOCUMENTTYPE 25 with PurchaseOrSales 2 keys the lookup in the stock fiche
				// database. Only the salesman code is set here, not the purchaseman code.
				p.DOCUMENTTYPE = 25;
				p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
				p.PurchaseOrSales = 2;

				Fiche = fDB.isExistActiveStockFiche(p);
				if (Fiche != null)
				{
					// SetStockActiveFiche is called without await and its result is not checked.
					// The page is pushed whatever it does.
					sData.SetStockActiveFiche(Fiche, p);
					await Navigation.PushAsync(new pageStockFiche(Fiche));
				}
				else
				{
					// No unfinished transfer: the popup (Rg.Plugins.Popup) receives p and takes
					// over from there.
					await Navigation.PushPopupAsync(new popBranchWarehouse(p));
				}
			}
		}
        #endregion

        #region CountFiche
        /// <summary>
        /// Miktar sayım işlemlerini başlatıyoruz
        /// </summary>
        /// <param name="Navigation"></param>
        /// <returns></returns>
        public async Task CountFiche_OnClick(INavigation Navigation)
        {
			// Count fiche entry. It follows WarehouseFiche_OnClick but uses DOCUMENTTYPE 50, makes
			// no working-date check and leaves ActiveFiche as it is.
			eTempFicheParameters p = new eTempFicheParameters();
			eTempStockFiche Fiche = null;
			using (StockFicheLocalDB fDB = new StockFicheLocalDB())
			{
				p.DOCUMENTTYPE = 50;
				p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
				p.PurchaseOrSales = 2;

				Fiche = fDB.isExistActiveStockFiche(p);
				if (Fiche != null)
				{
					sData.SetStockActiveFiche(Fiche, p);
					// A 100 ms delay separates registering the resumed count fiche and pushing its
					// page. The transfer path does not have this delay.
					await Task.Delay(100);
					await Navigation.PushAsync(new pageStockFiche(Fiche));
				}
				else
				{
					// The same popup as transfers opens with the count parameters, so it relies on
					// DOCUMENTTYPE to tell the two apart.
					await Navigation.PushPopupAsync(new popBranchWarehouse(p));
				}
			}
		}
        #endregion

        #region StockFicheListUntransferred
        /// <summary>
        /// Stock fiche list filtered to Status 2. FicheSource and DOCUMENTTYPE keep their defaults.
        /// </summary>
        public async Task StockFicheListUntransferred_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.Status = 2;

			await Navigation.PushAsync(new FicheList(p));
		}
        #endregion

        #region StockFicheList
        /// <summary>
        /// Stock fiche list filtered to Status 3.
        /// </summary>
        public async Task StockFicheList_OnClick(INavigation Navigation)
        {
			eTempFicheParameters p = new eTempFicheParameters();
			p.Status = 3;

			await Navigation.PushAsync(new FicheList(p));
		}
        #endregion

        /// <summary>
        /// Currency rates screen; no parameters or checks.
        /// </summary>
        public async Task CurrencyRate_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new CurrencyRate());
		}

		/// <summary>
		/// Company change screen; no parameters or checks.
		/// </summary>
		public async Task ChangeCompany_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new ChangeCompany());
		}

		#region Transfer
		/// <summary>
		/// Transfer main screen; no parameters or checks.
		/// </summary>
		public async Task Transfer_OnClick(INavigation Navigation)
        {
			await Navigation.PushAsync(new TransferMain());
		}
		#endregion


		//////// RAPORLAR

		#region CariRapor
		/// <summary>
		/// Cari bakiye listesi
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerBalance_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			// Every customer report handler builds a new parameter object. Because they are async
			// void, callers cannot await them, and the method returns to the caller at the first
			// await that is not yet complete.
			eReportParameter p = new eReportParameter();
			// With a null card, only ReportName is set, and CustomerParameters opens with no
			// customer filled in. Otherwise code, name and e-mail come from the card's
			// CardDefination.
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// ReportName is the only field that separates most of these customer reports. All of
			// them open the same CustomerParameters page.
			p.ReportName = "CariBakiyeListe";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Cari ekstre raporu
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerExtre_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Same customer fields as the balance list; only the report name changes.
			p.ReportName = "CariExtre";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Stoklu cari extre raporu
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerExtreWithStock_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Same customer fields again, under the stock-detail statement's report name.
			p.ReportName = "StokluCariExtre";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Cari hesap günlük hareketleri
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerDailyTransaction_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Same customer fields again, under the daily-transactions report name.
			p.ReportName = "CariHareketListe";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Cari TERCİH ETTİĞİ EN ÇOK SATIŞ YAPILAN STOK LİSTESİ
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerTopStocksSales_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			// PurchaseOrSales 1 here and 0 in CustomerTopStocksPurch_OnClick are the only
			// difference between the two preferred-stock reports, apart from their report names.
			p.PurchaseOrSales = 1;

			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			p.ReportName = "CariStokTercihSatis";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Cari TERCİH ETTİĞİ EN ÇOK ALIMINI YAPTIĞI STOK LİSTESİ
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerTopStocksPurch_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			// Purchase-side counterpart of CustomerTopStocksSales_OnClick.
			p.PurchaseOrSales = 0;

			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			p.ReportName = "CariStokTercihAlim";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Hareket Görmeyen Cari Listesi
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerNotSales_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// The customer fields are still copied when a card is given, even though this report
			// lists customers rather than a single one.
			p.ReportName = "HareketGormeyenCariler";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// En Çok Satış Yapan Cariler
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerTopSales_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Report of top customers by sales; the card fields are copied as elsewhere.
			p.ReportName = "EncokSatisYapilanCari";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// En Çok Alış Yapan Cariler
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerTopBuy_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Report of top customers by purchases; the card fields are copied as elsewhere.
			p.ReportName = "EncokAlimYapilanCari";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Çek Listesi
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerChecks_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Cheques and bonds share one report name. GeneralCode "1" here and "2" in
			// CustomerBonds_OnClick tell them apart, so both fields must be kept in step.
			p.GeneralCode = "1";
			p.ReportName = "MusteriCekSenetListe";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Senetler
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerBonds_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Same report as cheques; GeneralCode "2" selects the bond variant.
			p.GeneralCode = "2";
			p.ReportName = "MusteriCekSenetListe";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Yapilacak Tahsilatlar
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerCollection_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Report of collections still to be made for the customer.
			p.ReportName = "YapilacakTahsilatlar";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Yapılacak Ödemeler
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerPayment_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// Report of payments still to be made to the customer.
			p.ReportName = "YapilacakOdemeler";
			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Siparişler
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerOrders_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			// Unlike the handlers above, this sets no ReportName. It pushes the order report menu
			// with the customer preset instead of going straight to CustomerParameters.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			// SalesOrderReport_OnClick and the other order report handlers accept an
			// eReportParameter and copy its customer fields. A customer carried in this object can
			// therefore be passed forward from there.
			await Navigation.PushAsync(new OrdersReports(p));
		}

		/// <summary>
		/// Faturalar
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerInvoice_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			// Same pattern as CustomerOrders_OnClick, for the invoice report menu.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			await Navigation.PushAsync(new InvoiceReports(p));
		}

		/// <summary>
		/// İrsaliyeler
		/// </summary>
		/// <param name="_Card"></param>
		public async void CustomerWaybill_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			// Same pattern for the waybill report menu.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.CustomerCode = _Card.CardDefination.CODE;
				p.CustomerName = _Card.CardDefination.DEFINITION_;
				p.EmailAddress = _Card.CardDefination.EMAIL;
			}

			await Navigation.PushAsync(new WaybillReports(p));
		}
		#endregion

		#region FisMaliyetRaporu
		/// <summary>
		/// Fiş Maliyet Raporu
		/// </summary>
		/// <param name="_Card"></param>
		public async void FisMaliyet_OnClick(eCustomerCard _Card, INavigation Navigation)
        {
			// The card argument is ignored. This opens the same FicheSource 1, Status 3 list as
			// CompletedInvoice_OnClick.
			await CompletedInvoice_OnClick(Navigation);
		}
		#endregion

		#region FaturaRapor
		/// <summary>
		/// Faturalar Satış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void SalesInvoiceReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Starts from a fresh object, so the caller's _Parameters is never changed. Only its
			// three customer fields are read, and its ReportName and other settings are not
			// carried over.
			eReportParameter p = new eReportParameter();
			p.ReportName = "FaturaListesi";
			p.PurchaseOrSales = 1;
			// Explicitly hidden here, while VisitList_OnClick sets it to true. Handlers that do
			// not set it leave the eReportParameter default.
			p.IsEMailVisible = false;

			// A null _Parameters yields an invoice list request with no customer filter preset.
			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Faturalar Alış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void PurchInvoiceReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Purchase-side invoice list: the same report name with PurchaseOrSales 0.
			eReportParameter p = new eReportParameter();
			p.ReportName = "FaturaListesi";
			p.PurchaseOrSales = 0;
			p.IsEMailVisible = false;

			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}
		#endregion

		#region SiparisRapor
		/// <summary>
		/// Siparişlerim Satış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void SalesOrderReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Order list report for the sales side. Customer fields are copied from _Parameters
			// when present.
			eReportParameter p = new eReportParameter();
			p.ReportName = "SiparisListesi";
			p.PurchaseOrSales = 1;
			p.IsEMailVisible = false;

			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Siparişlerim Alış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void PurchOrderReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Order list report for the purchase side, the counterpart with PurchaseOrSales 0.
			eReportParameter p = new eReportParameter();
			p.ReportName = "SiparisListesi";
			p.PurchaseOrSales = 0;
			p.IsEMailVisible = false;
			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Bekleyen Siparişler Satış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void PendingOrderSalesReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Pending orders share one report name for both sides. PurchaseOrSales 1 here and 0 in
			// PendingOrderPurchReport_OnClick select the side.
			eReportParameter p = new eReportParameter();
			p.ReportName = "BekleyenSiparisler";
			p.PurchaseOrSales = 1;
			p.IsEMailVisible = false;
			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// Bekleyen Siparişler Alış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void PendingOrderPurchReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Purchase-side pending orders.
			eReportParameter p = new eReportParameter();
			p.ReportName = "BekleyenSiparisler";
			p.PurchaseOrSales = 0;
			p.IsEMailVisible = false;
			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}
		#endregion

		#region StokRaporlari
		/// <summary>
		/// Stok Bakiye Listesi
		/// </summary>
		/// <param name="_Card"></param>
		public async void ItemBalance_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Stock report handlers mirror the customer ones but copy CODE and NAME from the stock
			// card and open StockParameters. A null card leaves both unset.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "StokBakiye";
			await Navigation.PushAsync(new StockParameters(p));
		}

		/// <summary>
		/// Stok Envanter Listesi
		/// </summary>
		/// <param name="_Card"></param>
		public async void ItemEnvanter_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Inventory report for the optional stock card.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "StokEnvanter";
			await Navigation.PushAsync(new StockParameters(p));
		}

		/// <summary>
		/// Ürün Hangi Depolarda
		/// </summary>
		/// <param name="_Card"></param>
		public async void ItemWhichWarehouse_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Lists the warehouses holding the optional stock card.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "UrunHangiDepolarda";
			await Navigation.PushAsync(new StockParameters(p));
		}

		/// <summary>
		/// Depodaki Ürünler
		/// </summary>
		/// <param name="_Card"></param>
		public async void WarehouseBalance_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Lists the products held in a warehouse. The stock card, when given, is still copied
			// as a preset.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "DepodakiUrunler";
			await Navigation.PushAsync(new StockParameters(p));
		}

		/// <summary>
		/// Hareket Görmeyen Ürünler
		/// </summary>
		/// <param name="_Card"></param>
		public async void StockNotSales_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Report of stock items with no movement.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "HareketGormeyenStoklar";
			await Navigation.PushAsync(new StockParameters(p));
		}

		/// <summary>
		/// En Çok Satılan Ürünler(Miktar)
		/// </summary>
		/// <param name="_Card"></param>
		public async void TopStocksSales_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Top-selling items by quantity. This handler sets no PurchaseOrSales;
			// TopStocksBuy_OnClick below is told apart only by its report name.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "EncokSatilanStok";
			await Navigation.PushAsync(new StockParameters(p));
		}

		/// <summary>
		/// En Çok Alınan Ürünler(Miktar)
		/// </summary>
		/// <param name="_Card"></param>
		public async void TopStocksBuy_OnClick(eStockCard _Card, INavigation Navigation)
        {
			// Top-purchased items by quantity, distinguished from the sales report only by name.
			eReportParameter p = new eReportParameter();
			if (_Card != null)
			{
				p.StockCode = _Card.CODE;
				p.StockName = _Card.NAME;
			}

			p.ReportName = "EncokAlinanStok";
			await Navigation.PushAsync(new StockParameters(p));
		}
		#endregion

		#region IrsaliyeRapor
		/// <summary>
		/// İrsaliyeler Satış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void SalesWaybillReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Waybill list report for the sales side. It follows the invoice and order report
			// handlers, with PurchaseOrSales 1.
			eReportParameter p = new eReportParameter();
			p.ReportName = "IrsaliyeListesi";
			p.PurchaseOrSales = 1;
			p.IsEMailVisible = false;
			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}

		/// <summary>
		/// İrsaliyeler Alış
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void PurchWaybillReport_OnClick(eReportParameter _Parameters, INavigation Navigation)
        {
			// Waybill list report for the purchase side, with PurchaseOrSales 0.
			eReportParameter p = new eReportParameter();
			p.ReportName = "IrsaliyeListesi";
			p.PurchaseOrSales = 0;
			p.IsEMailVisible = false;
			if (_Parameters != null)
			{
				p.CustomerCode = _Parameters.CustomerCode;
				p.CustomerName = _Parameters.CustomerName;
				p.EmailAddress = _Parameters.EmailAddress;
			}

			await Navigation.PushAsync(new CustomerParameters(p));
		}
		#endregion

		#region DigerRaporlar
		/// <summary>
		/// Donemsel Canlı Konum Raporu
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void SalesmanGPSReport_OnClick(INavigation Navigation)
        {
			// The location report is limited to the logged-in salesman by code. This reads
			// ActiveUser.UserDetail.Salesman without a null check, like the document handlers.
			eReportParameter p = new eReportParameter();
			p.ReportName = "SaticiGPSRapor";
			p.SalesmanCode = sData.ActiveUser.UserDetail.Salesman.CODE;
			p.IsEMailVisible = false;

			await Navigation.PushAsync(new OtherReportParameters(p));
		}

		/// <summary>
		/// Ziyaret Listesi
		/// </summary>
		/// <param name="Navigation"></param>
		/// <returns></returns>
		public async void VisitList_OnClick(INavigation Navigation)
        {
			// The visit list report sets no customer or salesman filter, and it is the only
			// handler here that sets IsEMailVisible to true.
			eReportParameter p = new eReportParameter();
			p.ReportName = "ZiyaretListesi";
			p.IsEMailVisible = true;

			await Navigation.PushAsync(new OtherReportParameters(p));
		}
		#endregion
	}
}
