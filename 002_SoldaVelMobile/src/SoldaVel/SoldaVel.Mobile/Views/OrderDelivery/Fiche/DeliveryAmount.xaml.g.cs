namespace SoldaVel.Mobile.Views.OrderDelivery.Fiche {
    
    public partial class DeliveryAmount : global::SoldaVel.Mobile.CustomControls.mCntPage {
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::SoldaVel.Mobile.Views.OrderDelivery.Fiche.DeliveryAmount));
            this.stackSearchItem = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackSearchItem");
            this.chkSerialBarcode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.XForms.Buttons.SfCheckBox>(this, "chkSerialBarcode");
            this.txtSearchItem = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SoldaVel.Mobile.CustomControls.mEntry>(this, "txtSearchItem");
            this.stackImages = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackImages");
            this.imgSearch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "imgSearch");
            this.imgCamera = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "imgCamera");
            this.imgClear = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "imgClear");
            this.lstItemList = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "lstItemList");
            this.stackDeliveryAmount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackDeliveryAmount");
            this.stackItemCode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackItemCode");
            this.lblItemCode = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblItemCode");
            this.stackItemName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackItemName");
            this.lblItemName = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblItemName");
            this.stackOrderAmount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackOrderAmount");
            this.lblItemAmount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblItemAmount");
            this.lblShippedAmount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblShippedAmount");
            this.stackItemUnit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackItemUnit");
            this.lblOrderUnit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblOrderUnit");
            this.txtDeliveryAmount2 = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SoldaVel.Mobile.CustomControls.mNumericEntry>(this, "txtDeliveryAmount2");
            this.stackAmount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "stackAmount");
            this.btnStepperMinus = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnStepperMinus");
            this.txtDeliveryAmount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SoldaVel.Mobile.CustomControls.mNumericEntry>(this, "txtDeliveryAmount");
            this.btnStepperPlus = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnStepperPlus");
            this.btnClose = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnClose");
            this.btnSave = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnSave");
            this.anmCheck = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Lottie.Forms.AnimationView>(this, "anmCheck");
        }
    }
}
