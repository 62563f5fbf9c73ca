/*
 * Popup that shows one visit in labels: the constructor keeps the visit, builds the controls with
 * InitializeComponent and makes the visit their binding source, and the close button removes the
 * popup with Rg.Plugins.Popup's PopPopupAsync.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using SoldaVel.Mobile.Model.Visit;
using Xamarin.Forms;

namespace SoldaVel.Mobile.Views.Visit
{
    public partial class popVisitDetail
    {
        StackLayout stackPage;
        Frame frmItemList;
        Frame frmCustomerInfo;
        Label lblCustomerCode;
        Label txtCustomerName;
        Label txtAddress;
        Label txtCity;
        Label txtTown;
        Label txtCountry;
        Label PickerVisitTypeLabel;
        Label PickerDepartmentLabel;
        Label txtVisitAuthorizedPerson;
        Label txtNotes;
        Button btnClose;
        eVisit _Visit;

        public popVisitDetail(eVisit Visit)
        {
            _Visit = Visit;
            InitializeComponent();
            BindingContext = _Visit;
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
        }
    }
}
