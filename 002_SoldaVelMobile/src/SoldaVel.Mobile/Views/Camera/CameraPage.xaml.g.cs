#pragma warning disable 1591

namespace SoldaVel.Mobile.Views.Camera {
    using System.Reflection;
    using Xamarin.Forms;
    
    
    public partial class CameraPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery resourceLoadingQuery = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery();
            resourceLoadingQuery.AssemblyName = typeof(CameraPage).GetTypeInfo().Assembly.GetName();
            resourceLoadingQuery.ResourcePath = "Views/Camera/CameraPage.xaml";
            resourceLoadingQuery.Instance = this;
            if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(resourceLoadingQuery)) { this.__InitComponentRuntime(); return; }
            if (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider != null && global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) != null) { this.__InitComponentRuntime (); return; }

            // Page resources, events, animation and view model
            var boolConverter = new global::SoldaVel.Mobile.Views.Camera.ViewConverter.inverseBoolConverter();
            Resources = new ResourceDictionary();
            Resources.Add("boolConverter", boolConverter);
            SizeChanged += OnCameraPageSizeChanged;

            var scaleAnimation = new global::Rg.Plugins.Popup.Animations.ScaleAnimation();
            scaleAnimation.PositionIn = global::Rg.Plugins.Popup.Enums.MoveAnimationOptions.Bottom;
            scaleAnimation.PositionOut = global::Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center;
            scaleAnimation.DurationIn = 100;
            scaleAnimation.EasingIn = Easing.CubicIn;
            Animation = scaleAnimation;

            BindingContext = new global::SoldaVel.Mobile.Views.Camera.Model.ScannerViewModel();

            var rootLayout = new RelativeLayout();

            // Background
            stackMain = new StackLayout();
            RelativeLayout.SetWidthConstraint(stackMain, Constraint.RelativeToParent(p => p.Width * 1d));
            RelativeLayout.SetHeightConstraint(stackMain, Constraint.RelativeToParent(p => p.Height * 1d));
            stackMain.BackgroundColor = Color.White;
            rootLayout.Children.Add(stackMain);

            // Camera preview
            barcodeScanner = new global::Mim.Barcode.BarcodeScanner();
            RelativeLayout.SetWidthConstraint(barcodeScanner, Constraint.RelativeToParent(p => p.Width * 0.99d));
            RelativeLayout.SetHeightConstraint(barcodeScanner, Constraint.RelativeToParent(p => p.Height * 0.993d));
            RelativeLayout.SetXConstraint(barcodeScanner, Constraint.RelativeToParent(p => p.Width * 0.005d));
            RelativeLayout.SetYConstraint(barcodeScanner, Constraint.RelativeToParent(p => p.Height * 0.004d));
            barcodeScanner.SetBinding(global::Mim.Barcode.BarcodeScanner.PreviewActivatedCommandProperty, "PreviewActivatedCommand");
            barcodeScanner.SetBinding(global::Mim.Barcode.BarcodeScanner.BarcodeDecodedCommandProperty, "BarcodeDecodedCommand");
            barcodeScanner.SetBinding(global::Mim.Barcode.BarcodeScanner.PreviewActiveProperty, "Preview");
            barcodeScanner.SetBinding(global::Mim.Barcode.BarcodeScanner.TorchProperty, "Torch");
            barcodeScanner.SetBinding(global::Mim.Barcode.BarcodeScanner.BarcodeDecoderProperty, "Decoder");
            barcodeScanner.SetBinding(global::Mim.Barcode.BarcodeScanner.ZoomProperty, "Zoom");
            rootLayout.Children.Add(barcodeScanner);

            // Close button
            var closeStack = new StackLayout();
            closeStack.HorizontalOptions = LayoutOptions.Start;
            closeStack.VerticalOptions = LayoutOptions.Start;
            RelativeLayout.SetXConstraint(closeStack, Constraint.Constant(2d));
            RelativeLayout.SetYConstraint(closeStack, Constraint.Constant(2d));
            var closePadding = new OnPlatform<Thickness>();
            closePadding.iOS = new Thickness(8d, 25d, 0d, 0d);
            closePadding.Android = new Thickness(8d, 8d, 0d, 0d);
            closeStack.Padding = closePadding;

            imgCloseCamera = new Image();
            imgCloseCamera.Source = ImageSource.FromFile("Close.png");
            imgCloseCamera.VerticalOptions = LayoutOptions.Center;
            imgCloseCamera.HorizontalOptions = LayoutOptions.Center;
            var closeTap = new TapGestureRecognizer();
            closeTap.Tapped += imgCloseCamera_Tapped;
            imgCloseCamera.GestureRecognizers.Add(closeTap);
            closeStack.Children.Add(imgCloseCamera);
            rootLayout.Children.Add(closeStack);

            // Instructions
            var instructionLabel = new Label();
            instructionLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            instructionLabel.HorizontalTextAlignment = TextAlignment.Center;
            instructionLabel.Text = "Cihaz kamerasını barkod etiketinin üzerine getirin. Kameranın odaklanmasını bekleyin.";
            instructionLabel.TextColor = Color.White;
            instructionLabel.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            RelativeLayout.SetXConstraint(instructionLabel, Constraint.RelativeToParent(p => p.Width * 0.1d));
            RelativeLayout.SetYConstraint(instructionLabel, Constraint.RelativeToParent(p => p.Height * 0.03d - 1d));
            RelativeLayout.SetWidthConstraint(instructionLabel, Constraint.RelativeToParent(p => p.Width * 0.8d));
            RelativeLayout.SetHeightConstraint(instructionLabel, Constraint.RelativeToParent(p => p.Height * 0.4d));
            rootLayout.Children.Add(instructionLabel);

            // Scan frame
            var scanFrame = new Frame();
            scanFrame.Style = (Style)Application.Current.Resources["stlFrame"];
            scanFrame.BackgroundColor = Color.Transparent;
            scanFrame.BorderColor = Color.White;
            scanFrame.CornerRadius = 7f;
            RelativeLayout.SetXConstraint(scanFrame, Constraint.RelativeToParent(p => p.Width * 0.1d));
            RelativeLayout.SetYConstraint(scanFrame, Constraint.RelativeToParent(p => p.Height * 0.1d - 1d));
            RelativeLayout.SetWidthConstraint(scanFrame, Constraint.RelativeToParent(p => p.Width * 0.8d));
            RelativeLayout.SetHeightConstraint(scanFrame, Constraint.RelativeToParent(p => p.Height * 0.3d));
            var frameVisibility = new OnPlatform<bool>();
            frameVisibility.Android = true;
            frameVisibility.iOS = false;
            scanFrame.IsVisible = frameVisibility;
            rootLayout.Children.Add(scanFrame);

            // Success animation
            anmCheck = new global::Lottie.Forms.AnimationView();
            anmCheck.SetValue(global::Lottie.Forms.AnimationView.AnimationProperty, "done.json");
            Grid.SetRow(anmCheck, 1);
            anmCheck.SetValue(global::Lottie.Forms.AnimationView.LoopProperty, true);
            anmCheck.SetValue(global::Lottie.Forms.AnimationView.AutoPlayProperty, true);
            anmCheck.HeightRequest = 250d;
            anmCheck.WidthRequest = 250d;
            anmCheck.SetValue(global::Lottie.Forms.AnimationView.IsPlayingProperty, false);
            RelativeLayout.SetXConstraint(anmCheck, Constraint.RelativeToParent(p => p.Width * 0.1d));
            RelativeLayout.SetYConstraint(anmCheck, Constraint.RelativeToParent(p => p.Height * 0.05d - 1d));
            RelativeLayout.SetWidthConstraint(anmCheck, Constraint.RelativeToParent(p => p.Width * 0.8d));
            anmCheck.IsVisible = false;
            rootLayout.Children.Add(anmCheck);

            // Zoom
            var zoomStack = new StackLayout();
            zoomStack.Orientation = StackOrientation.Vertical;
            zoomStack.Spacing = 1d;
            zoomStack.VerticalOptions = LayoutOptions.Center;
            var zoomStackX = new OnIdiom<Constraint>();
            zoomStackX.Tablet = Constraint.RelativeToParent(p => p.Width * 1d - 90d);
            zoomStackX.Phone = Constraint.RelativeToParent(p => p.Width * 1d - 70d);
            RelativeLayout.SetXConstraint(zoomStack, zoomStackX);
            var zoomStackY = new OnIdiom<Constraint>();
            zoomStackY.Tablet = Constraint.RelativeToParent(p => p.Height * 1d - 350d);
            zoomStackY.Phone = Constraint.RelativeToParent(p => p.Height * 1d - 320d);
            RelativeLayout.SetYConstraint(zoomStack, zoomStackY);

            lblZoomValue = new Label();
            lblZoomValue.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            lblZoomValue.Text = "";
            lblZoomValue.HeightRequest = 24d;
            lblZoomValue.VerticalTextAlignment = TextAlignment.Center;
            lblZoomValue.HorizontalTextAlignment = TextAlignment.Center;
            lblZoomValue.TextColor = Color.White;
            zoomStack.Children.Add(lblZoomValue);

            zoomSlider = new global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider();
            zoomSlider.HeightRequest = 300d;
            zoomSlider.WidthRequest = 85d;
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.MinimumProperty, 0d);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.LabelPlacementProperty, global::Syncfusion.SfRangeSlider.XForms.LabelPlacement.BottomRight);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.ShowValueLabelProperty, false);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.SnapsToProperty, global::Syncfusion.SfRangeSlider.XForms.SnapsTo.None);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.OrientationProperty, global::Syncfusion.SfRangeSlider.XForms.Orientation.Vertical);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.ToolTipPlacementProperty, global::Syncfusion.SfRangeSlider.XForms.ToolTipPlacement.BottomRight);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.ValuePlacementProperty, global::Syncfusion.SfRangeSlider.XForms.ValuePlacement.BottomRight);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.TickPlacementProperty, global::Syncfusion.SfRangeSlider.XForms.TickPlacement.BottomRight);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.ShowRangeProperty, false);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.ShowCustomLabelProperty, false);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.TrackSelectionColorProperty, Color.Green);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.TrackColorProperty, Color.White);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.LabelColorProperty, Color.White);
            zoomSlider.SetValue(global::Syncfusion.SfRangeSlider.XForms.SfRangeSlider.KnobColorProperty, Color.Maroon);
            zoomStack.Children.Add(zoomSlider);
            rootLayout.Children.Add(zoomStack);

            // Busy indicator
            indicator = new ActivityIndicator();
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("Initialized", converter: boolConverter));
            RelativeLayout.SetXConstraint(indicator, Constraint.RelativeToParent(p => p.Width * 0.5d - 25d));
            RelativeLayout.SetYConstraint(indicator, Constraint.RelativeToParent(p => p.Height * 0.5d - 25d));
            rootLayout.Children.Add(indicator);

            // Scan line
            var scanLine = new BoxView();
            scanLine.Color = Color.Red;
            scanLine.HeightRequest = 1d;
            RelativeLayout.SetXConstraint(scanLine, Constraint.RelativeToParent(p => p.Width * 0.1d));
            RelativeLayout.SetYConstraint(scanLine, Constraint.RelativeToParent(p => p.Height * 0.5d - 1d));
            RelativeLayout.SetWidthConstraint(scanLine, Constraint.RelativeToParent(p => p.Width * 0.8d));
            rootLayout.Children.Add(scanLine);

            // Result
            lblResult = new Label();
            lblResult.Text = "";
            lblResult.TextColor = Color.White;
            lblResult.Style = (Style)Application.Current.Resources["stlLeftLabelSmall"];
            RelativeLayout.SetXConstraint(lblResult, Constraint.RelativeToParent(p => p.Width * 0.1d));
            RelativeLayout.SetYConstraint(lblResult, Constraint.RelativeToParent(p => p.Height * 0.5d - 1d));
            rootLayout.Children.Add(lblResult);

            // Bottom controls
            var controlsStack = new StackLayout();
            controlsStack.Orientation = StackOrientation.Horizontal;
            controlsStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            controlsStack.VerticalOptions = LayoutOptions.FillAndExpand;
            RelativeLayout.SetXConstraint(controlsStack, Constraint.RelativeToParent(p => p.Width * 0.5d - 120d));
            RelativeLayout.SetYConstraint(controlsStack, Constraint.RelativeToParent(p => p.Height * 1d - 120d));

            imgStopCamera = new Image();
            imgStopCamera.WidthRequest = 75d;
            imgStopCamera.HeightRequest = 24d;
            imgStopCamera.Source = ImageSource.FromFile("Pause.png");
            imgStopCamera.VerticalOptions = LayoutOptions.CenterAndExpand;
            imgStopCamera.HorizontalOptions = LayoutOptions.CenterAndExpand;
            var stopTap = new TapGestureRecognizer();
            stopTap.Tapped += imgStopCamera_Tapped;
            stopTap.SetBinding(TapGestureRecognizer.CommandProperty, "TogglePreviewCommand");
            imgStopCamera.GestureRecognizers.Add(stopTap);
            controlsStack.Children.Add(imgStopCamera);

            var scanStack = new StackLayout();
            scanStack.Orientation = StackOrientation.Vertical;
            scanStack.VerticalOptions = LayoutOptions.CenterAndExpand;
            scanStack.HorizontalOptions = LayoutOptions.CenterAndExpand;

            lblScannerStatus = new Label();
            lblScannerStatus.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            lblScannerStatus.Text = "";
            lblScannerStatus.TextColor = Color.White;
            scanStack.Children.Add(lblScannerStatus);

            imgScanBarcode = new Image();
            imgScanBarcode.WidthRequest = 75d;
            imgScanBarcode.HeightRequest = 50d;
            imgScanBarcode.Source = ImageSource.FromFile("StartScan.png");
            imgScanBarcode.VerticalOptions = LayoutOptions.CenterAndExpand;
            imgScanBarcode.HorizontalOptions = LayoutOptions.CenterAndExpand;
            var scanTap = new TapGestureRecognizer();
            scanTap.Tapped += imgScanBarcode_Tapped;
            scanTap.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleDecoderCommand");
            imgScanBarcode.GestureRecognizers.Add(scanTap);
            scanStack.Children.Add(imgScanBarcode);
            controlsStack.Children.Add(scanStack);

            imgCameraFlash = new Image();
            imgCameraFlash.WidthRequest = 75d;
            imgCameraFlash.HeightRequest = 24d;
            imgCameraFlash.Source = ImageSource.FromFile("Flash.png");
            imgCameraFlash.VerticalOptions = LayoutOptions.CenterAndExpand;
            imgCameraFlash.HorizontalOptions = LayoutOptions.CenterAndExpand;
            var flashTap = new TapGestureRecognizer();
            flashTap.SetBinding(TapGestureRecognizer.CommandProperty, "ToggleTorchCommand");
            flashTap.Tapped += imgCameraFlash_Tapped;
            imgCameraFlash.GestureRecognizers.Add(flashTap);
            controlsStack.Children.Add(imgCameraFlash);
            rootLayout.Children.Add(controlsStack);

            // Serial reading option
            chkSerialRead = new global::Syncfusion.XForms.Buttons.SfCheckBox();
            chkSerialRead.SetValue(global::Syncfusion.XForms.Buttons.ToggleButton.TextProperty, "Seri Okuma");
            chkSerialRead.Margin = new Thickness(10d, 0d, 0d, 0d);
            chkSerialRead.SetValue(global::Syncfusion.XForms.Buttons.ToggleButton.IsCheckedProperty, new bool?(false));
            chkSerialRead.SetValue(global::Syncfusion.XForms.Buttons.ToggleButton.FontSizeProperty, 10d);
            chkSerialRead.SetValue(global::Syncfusion.XForms.Buttons.ToggleButton.TextColorProperty, Color.White);
            chkSerialRead.SetValue(global::Syncfusion.XForms.Buttons.ToggleButton.UncheckedColorProperty, Color.White);
            chkSerialRead.IsVisible = false;
            RelativeLayout.SetXConstraint(chkSerialRead, Constraint.Constant(0d));
            RelativeLayout.SetYConstraint(chkSerialRead, Constraint.RelativeToParent(p => p.Height * 1d - 50d));
            rootLayout.Children.Add(chkSerialRead);

            Content = rootLayout;
        }
    }
}
