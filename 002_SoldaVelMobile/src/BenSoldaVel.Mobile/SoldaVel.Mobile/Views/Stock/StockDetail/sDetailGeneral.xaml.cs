/*
 * Builds the general-info tab of a stock card detail page. The constructor stores the card, loads
 * the XAML and binds the card as context. It then fills labels with the stock balance, each unit
 * name with its conversion ratio, and the barcode.
 */
namespace SoldaVel.Mobile.Views.Stock.StockDetail {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using SoldaVel.EntityMain.Stock;
    using SoldaVel.Mobile.Helper;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class sDetailGeneral : Mobile.CustomControls.mCntPage {
        private eStockCard _Card;

        public sDetailGeneral(eStockCard Card) {
            _Card = Card;

            InitializeComponent();

            Title = "Genel";
            Icon = (FileImageSource)"infoCard.png";

            BindingContext = _Card;

            // With a null card the page still gets its title and icon, but no label text is set
            // here.
            if (_Card != null) {
                // The shippable amount is balance minus sales reserved; balance 10 and reserved 4
                // show 6.
                lblBakiye.Text = "FİİLİ STOK : " + _Card.BALANCE.ToString(sData.UnitDecimal()) + " - SİPARİŞ : " + _Card.SALESRESERVED.ToString(sData.UnitDecimal()) + " - SEVK B. : " + (_Card.BALANCE - _Card.SALESRESERVED).ToString(sData.UnitDecimal());

                lblFirstUnit.Text = _Card.UNIT1NAME;

                lblSecondUnit.Text = _Card.UNIT2NAME;

                // The sign sets the ratio's direction: -3 gives "1 UNIT2 = 3 UNIT1", 3 gives "1
                // UNIT1 = 3 UNIT2", and zero appends nothing.
                if (_Card.UNIT2MULTIPLE != 0)
                    if (_Card.UNIT2MULTIPLE < 0)
                        lblSecondUnit.Text += " (1 " + Card.UNIT2NAME + " = " + (_Card.UNIT2MULTIPLE * -1).ToString() + " " + _Card.UNIT1NAME + " )";
                    else
                        lblSecondUnit.Text += " (1 " + Card.UNIT1NAME + " = " + _Card.UNIT2MULTIPLE.ToString() + " " + _Card.UNIT2NAME + " )";

                lblUnit3.Text = _Card.UNIT3NAME;
                // The third unit row is made visible only for a nonzero multiple, using the same
                // sign rule.
                if (_Card.UNIT3MULTIPLE != 0) {
                    stackUnit3.IsVisible = true;
                    if (_Card.UNIT3MULTIPLE < 0)
                        lblUnit3.Text += " (1 " + Card.UNIT3NAME + " = " + (_Card.UNIT3MULTIPLE * -1).ToString() + " " + _Card.UNIT1NAME + " )";
                    else
                        lblUnit3.Text += " (1 " + Card.UNIT1NAME + " = " + _Card.UNIT3MULTIPLE.ToString() + " " + _Card.UNIT3NAME + " )";
                }

                lblBarcode.Text = _Card.BARCODE;
            }
        }

    }
}
