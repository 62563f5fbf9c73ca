// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): VisualElement, View and the controls (no rendering).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates the Xamarin.Forms controls as bindable objects that are never rendered. Each
    /// control declares its properties through BP.Make, which forwards to BindableProperty.Create
    /// with the owning type. User actions are simulated by calling the Send… methods (and
    /// SearchBar's OnSearchButtonPressed), which raise the control's events and run its commands.
    /// Focus is tracked in one static field instead of by a platform, and Layout only stores bounds
    /// and raises the size notifications. Nothing here measures real content, draws or animates.
    /// </summary>
    internal static class BP
    {
        public static BindableProperty Make<TOwner>(string name, Type type, object def = null, BindingPropertyChangedDelegate changed = null, BindingMode mode = BindingMode.OneWay, CoerceValueDelegate coerce = null)
            => BindableProperty.Create(name, type, typeof(TOwner), def, mode, propertyChanged: changed, coerceValue: coerce);
    }

    public class VisualElement : NavigableElement
    {
        public new static readonly BindableProperty StyleProperty = NavigableElement.StyleProperty;
        public static readonly BindableProperty BackgroundColorProperty = BP.Make<VisualElement>(nameof(BackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty IsVisibleProperty = BP.Make<VisualElement>(nameof(IsVisible), typeof(bool), true);
        public static readonly BindableProperty IsEnabledProperty = BP.Make<VisualElement>(nameof(IsEnabled), typeof(bool), true);
        public static readonly BindableProperty OpacityProperty = BP.Make<VisualElement>(nameof(Opacity), typeof(double), 1d);
        public static readonly BindableProperty WidthRequestProperty = BP.Make<VisualElement>(nameof(WidthRequest), typeof(double), -1d);
        public static readonly BindableProperty HeightRequestProperty = BP.Make<VisualElement>(nameof(HeightRequest), typeof(double), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BP.Make<VisualElement>(nameof(MinimumWidthRequest), typeof(double), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BP.Make<VisualElement>(nameof(MinimumHeightRequest), typeof(double), -1d);
        public static readonly BindableProperty InputTransparentProperty = BP.Make<VisualElement>(nameof(InputTransparent), typeof(bool), false);
        public static readonly BindableProperty RotationProperty = BP.Make<VisualElement>(nameof(Rotation), typeof(double), 0d);
        public static readonly BindableProperty ScaleProperty = BP.Make<VisualElement>(nameof(Scale), typeof(double), 1d);
        public static readonly BindableProperty TranslationXProperty = BP.Make<VisualElement>(nameof(TranslationX), typeof(double), 0d);
        public static readonly BindableProperty TranslationYProperty = BP.Make<VisualElement>(nameof(TranslationY), typeof(double), 0d);
        /// <summary>
        /// FlowDirection is registered here as a plain int with no CLR property, unlike
        /// Xamarin.Forms, where the property is typed as the FlowDirection enum with MatchParent as
        /// its default.
        /// </summary>
        public static readonly BindableProperty FlowDirectionProperty = BP.Make<VisualElement>("FlowDirection", typeof(int), 0);
        static readonly BindablePropertyKey XPropertyKey = BindableProperty.CreateReadOnly(nameof(X), typeof(double), typeof(VisualElement), 0d);
        static readonly BindablePropertyKey YPropertyKey = BindableProperty.CreateReadOnly(nameof(Y), typeof(double), typeof(VisualElement), 0d);
        static readonly BindablePropertyKey WidthPropertyKey = BindableProperty.CreateReadOnly(nameof(Width), typeof(double), typeof(VisualElement), -1d);
        static readonly BindablePropertyKey HeightPropertyKey = BindableProperty.CreateReadOnly(nameof(Height), typeof(double), typeof(VisualElement), -1d);
        static readonly BindablePropertyKey IsFocusedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty XProperty = XPropertyKey.BindableProperty;
        public static readonly BindableProperty YProperty = YPropertyKey.BindableProperty;
        public static readonly BindableProperty WidthProperty = WidthPropertyKey.BindableProperty;
        public static readonly BindableProperty HeightProperty = HeightPropertyKey.BindableProperty;
        public static readonly BindableProperty IsFocusedProperty = IsFocusedPropertyKey.BindableProperty;

        ResourceDictionary _resources;
        AttachedCollection<Behavior> _behaviors;

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public double Rotation { get => (double)GetValue(RotationProperty); set => SetValue(RotationProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double TranslationX { get => (double)GetValue(TranslationXProperty); set => SetValue(TranslationXProperty, value); }
        public double TranslationY { get => (double)GetValue(TranslationYProperty); set => SetValue(TranslationYProperty, value); }
        public double X => (double)GetValue(XProperty);
        public double Y => (double)GetValue(YProperty);
        public double Width => (double)GetValue(WidthProperty);
        public double Height => (double)GetValue(HeightProperty);
        public Rectangle Bounds => new Rectangle(X, Y, Width, Height);
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public IList<Behavior> Behaviors => _behaviors ??= new AttachedCollection<Behavior>(this);

        public ResourceDictionary Resources
        {
            get => _resources ??= new ResourceDictionary();
            set { _resources = value; OnPropertyChanged(); ReapplyDynamicResources(); }
        }
        internal override ResourceDictionary OwnResources => _resources;

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;
        public event EventHandler MeasureInvalidated;

        // One view holds the focus, as on the device: focusing another, or a page or popup that appears, takes it away.
        internal static VisualElement s_focused;

        internal static void TakeFocus(Element page)
        {
            for (Element e = s_focused; e != null; e = e.Parent) if (e == page) return;
            s_focused?.Unfocus();
        }

        /// <summary>
        /// The stub decides focus by itself and succeeds for any enabled, visible element, with no
        /// renderer involved. In Xamarin.Forms, Focus sends a focus request to the platform and
        /// returns the platform's answer, so without a renderer it returns false.
        /// </summary>
        public bool Focus()
        {
            if (!IsEnabled || !IsVisible) return false;
            if (IsFocused) return true;
            s_focused?.Unfocus();
            s_focused = this;
            SetValue(IsFocusedPropertyKey, true);
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            if (s_focused == this) s_focused = null;
            SetValue(IsFocusedPropertyKey, false);
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }

        public void Layout(Rectangle bounds)
        {
            bool sizeChanged = bounds.Width != Width || bounds.Height != Height;
            SetValue(XPropertyKey, bounds.X);
            SetValue(YPropertyKey, bounds.Y);
            SetValue(WidthPropertyKey, bounds.Width);
            SetValue(HeightPropertyKey, bounds.Height);
            if (!sizeChanged) return;
            SizeAllocated(bounds.Width, bounds.Height);
            SizeChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void SizeAllocated(double width, double height) => OnSizeAllocated(width, height);
        protected virtual void OnSizeAllocated(double width, double height) { }
        protected virtual void InvalidateMeasure() => MeasureInvalidated?.Invoke(this, EventArgs.Empty);
        protected virtual void OnChildrenReordered() { }
        /// <summary>
        /// BatchBegin and BatchCommit have empty bodies in this stub. Xamarin.Forms keeps a batch
        /// count and defers some updates until the outermost commit.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }
        /// <summary>
        /// In this stub the result comes only from WidthRequest and HeightRequest, with a negative
        /// request becoming 0. The constraints and Margin are ignored, and Minimum equals Request.
        /// For example, WidthRequest 40 and HeightRequest -1 give 40×0. Xamarin.Forms instead asks
        /// the platform for the native size and adds the margin.
        /// </summary>
        public virtual SizeRequest Measure(double widthConstraint, double heightConstraint) => new SizeRequest(new Size(WidthRequest < 0 ? 0 : WidthRequest, HeightRequest < 0 ? 0 : HeightRequest));
    }

    public struct SizeRequest
    {
        public SizeRequest(Size request) { Request = request; Minimum = request; }
        public SizeRequest(Size request, Size minimum) { Request = request; Minimum = minimum; }
        public Size Request { get; set; }
        public Size Minimum { get; set; }
    }

    public interface IGestureRecognizer : System.ComponentModel.INotifyPropertyChanged { }
    public class GestureRecognizer : Element, IGestureRecognizer { }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BP.Make<TapGestureRecognizer>(nameof(Command), typeof(ICommand));
        public static readonly BindableProperty CommandParameterProperty = BP.Make<TapGestureRecognizer>(nameof(CommandParameter), typeof(object));
        public static readonly BindableProperty NumberOfTapsRequiredProperty = BP.Make<TapGestureRecognizer>(nameof(NumberOfTapsRequired), typeof(int), 1);
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get => (int)GetValue(NumberOfTapsRequiredProperty); set => SetValue(NumberOfTapsRequiredProperty, value); }
        public event EventHandler Tapped;
        public void SendTapped(View sender)
        {
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty HorizontalOptionsProperty = BP.Make<View>(nameof(HorizontalOptions), typeof(LayoutOptions), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BP.Make<View>(nameof(VerticalOptions), typeof(LayoutOptions), LayoutOptions.Fill);
        public static readonly BindableProperty MarginProperty = BP.Make<View>(nameof(Margin), typeof(Thickness), default(Thickness));
        ObservableCollection<IGestureRecognizer> _gestures;

        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }

        public IList<IGestureRecognizer> GestureRecognizers
        {
            get
            {
                if (_gestures != null) return _gestures;
                _gestures = new ObservableCollection<IGestureRecognizer>();
                _gestures.CollectionChanged += (s, e) =>
                {
                    if (e.NewItems != null) foreach (var g in e.NewItems.OfType<Element>()) { g.Parent = this; }
                    if (e.OldItems != null) foreach (var g in e.OldItems.OfType<Element>()) if (g.Parent == this) g.Parent = null;
                };
                return _gestures;
            }
        }

        internal override IEnumerable<BindableObject> ContextChildren => _gestures == null ? base.ContextChildren : base.ContextChildren.Concat(_gestures.OfType<BindableObject>());
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BP.Make<BoxView>(nameof(Color), typeof(Color), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = BP.Make<BoxView>(nameof(CornerRadius), typeof(double), 0d);
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BP.Make<ActivityIndicator>(nameof(IsRunning), typeof(bool), false);
        public static readonly BindableProperty ColorProperty = BP.Make<ActivityIndicator>(nameof(Color), typeof(Color), Color.Default);
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class ProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty = BP.Make<ProgressBar>(nameof(Progress), typeof(double), 0d);
        public static readonly BindableProperty ProgressColorProperty = BP.Make<ProgressBar>(nameof(ProgressColor), typeof(Color), Color.Default);
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public Color ProgressColor { get => (Color)GetValue(ProgressColorProperty); set => SetValue(ProgressColorProperty, value); }
        /// <summary>
        /// ProgressTo sets Progress at once and returns a task that has already completed with
        /// true, ignoring length and easing. Xamarin.Forms animates Progress over length
        /// milliseconds and completes the task when the animation ends.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing) { Progress = value; return Task.FromResult(true); }
    }

    public class Span : GestureRecognizer
    {
        public static readonly BindableProperty TextProperty = BP.Make<Span>(nameof(Text), typeof(string), "");
        public static readonly BindableProperty TextColorProperty = BP.Make<Span>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BackgroundColorProperty = BP.Make<Span>(nameof(BackgroundColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<Span>(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontAttributesProperty = BP.Make<Span>(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BP.Make<Span>(nameof(FontFamily), typeof(string));
        public static readonly BindableProperty TextDecorationsProperty = BP.Make<Span>(nameof(TextDecorations), typeof(TextDecorations), TextDecorations.None);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color ForegroundColor { get => TextColor; set => TextColor = value; }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
        public override string ToString() => Text;
    }

    [ContentProperty("Spans")]
    public class FormattedString : Element
    {
        readonly ElementCollection<Span> _spans;
        public FormattedString() { _spans = new ElementCollection<Span>(this, s => s.PropertyChanged += SpanChanged, s => s.PropertyChanged -= SpanChanged); }
        void SpanChanged(object s, System.ComponentModel.PropertyChangedEventArgs e) => OnPropertyChanged(nameof(Spans));
        public IList<Span> Spans => _spans;
        public override string ToString() => string.Concat(_spans.Select(s => s.Text));
        public static implicit operator FormattedString(string text) => new FormattedString { Spans = { new Span { Text = text } } };
        public static explicit operator string(FormattedString formatted) => formatted?.ToString();
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BP.Make<Label>(nameof(Text), typeof(string));
        public static readonly BindableProperty FormattedTextProperty = BP.Make<Label>(nameof(FormattedText), typeof(FormattedString), null, (b, o, n) =>
        {
            var l = (Label)b;
            if (o is FormattedString of) { of.PropertyChanged -= l.FormattedChanged; l.RemoveLogicalChild(of); }
            if (n is FormattedString nf) { nf.PropertyChanged += l.FormattedChanged; l.AddLogicalChild(nf); if (l.IsSet(TextProperty)) l.ClearValue(TextProperty); }
        });
        public static readonly BindableProperty TextColorProperty = BP.Make<Label>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<Label>(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontAttributesProperty = BP.Make<Label>(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BP.Make<Label>(nameof(FontFamily), typeof(string));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Make<Label>(nameof(HorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Make<Label>(nameof(VerticalTextAlignment), typeof(TextAlignment), TextAlignment.Start);
        public static readonly BindableProperty LineBreakModeProperty = BP.Make<Label>(nameof(LineBreakMode), typeof(LineBreakMode), LineBreakMode.WordWrap);
        public static readonly BindableProperty MaxLinesProperty = BP.Make<Label>(nameof(MaxLines), typeof(int), -1);
        public static readonly BindableProperty PaddingProperty = BP.Make<Label>(nameof(Padding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty TextDecorationsProperty = BP.Make<Label>(nameof(TextDecorations), typeof(TextDecorations), TextDecorations.None);
        public static readonly BindableProperty LineHeightProperty = BP.Make<Label>(nameof(LineHeight), typeof(double), -1d);
        public static readonly BindableProperty TextTypeProperty = BP.Make<Label>(nameof(TextType), typeof(TextType), TextType.Text);
        public static readonly BindableProperty TextTransformProperty = BP.Make<Label>(nameof(TextTransform), typeof(TextTransform), TextTransform.Default);
        public static readonly BindableProperty CharacterSpacingProperty = BP.Make<Label>(nameof(CharacterSpacing), typeof(double), 0d);
        void FormattedChanged(object s, System.ComponentModel.PropertyChangedEventArgs e) => OnPropertyChanged(nameof(FormattedText));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public FormattedString FormattedText { get => (FormattedString)GetValue(FormattedTextProperty); set => SetValue(FormattedTextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public TextAlignment XAlign { get => HorizontalTextAlignment; set => HorizontalTextAlignment = value; }
        public TextAlignment YAlign { get => VerticalTextAlignment; set => VerticalTextAlignment = value; }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
        public int MaxLines { get => (int)GetValue(MaxLinesProperty); set => SetValue(MaxLinesProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public double LineHeight { get => (double)GetValue(LineHeightProperty); set => SetValue(LineHeightProperty, value); }
        public TextType TextType { get => (TextType)GetValue(TextTypeProperty); set => SetValue(TextTypeProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public Font Font { get => Font.SystemFontOfSize(FontSize, FontAttributes); set { FontSize = value.FontSize; FontAttributes = value.FontAttributes; } }
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BP.Make<InputView>(nameof(Text), typeof(string), null, (b, o, n) => ((InputView)b).OnTextChanged((string)o, (string)n), BindingMode.TwoWay);
        public static readonly BindableProperty KeyboardProperty = BP.Make<InputView>(nameof(Keyboard), typeof(Keyboard), Keyboard.Default);
        public static readonly BindableProperty IsReadOnlyProperty = BP.Make<InputView>(nameof(IsReadOnly), typeof(bool), false);
        public static readonly BindableProperty PlaceholderProperty = BP.Make<InputView>(nameof(Placeholder), typeof(string));
        public static readonly BindableProperty PlaceholderColorProperty = BP.Make<InputView>(nameof(PlaceholderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TextColorProperty = BP.Make<InputView>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<InputView>(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontAttributesProperty = BP.Make<InputView>(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BP.Make<InputView>(nameof(FontFamily), typeof(string));
        public static readonly BindableProperty MaxLengthProperty = BP.Make<InputView>(nameof(MaxLength), typeof(int), int.MaxValue);
        public static readonly BindableProperty IsSpellCheckEnabledProperty = BP.Make<InputView>(nameof(IsSpellCheckEnabled), typeof(bool), true);
        public static readonly BindableProperty TextTransformProperty = BP.Make<InputView>(nameof(TextTransform), typeof(TextTransform), TextTransform.Default);
        public static readonly BindableProperty CharacterSpacingProperty = BP.Make<InputView>(nameof(CharacterSpacing), typeof(double), 0d);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }
        public bool IsSpellCheckEnabled { get => (bool)GetValue(IsSpellCheckEnabledProperty); set => SetValue(IsSpellCheckEnabledProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public double CharacterSpacing { get => (double)GetValue(CharacterSpacingProperty); set => SetValue(CharacterSpacingProperty, value); }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        protected virtual void OnTextChanged(string oldValue, string newValue) => TextChanged?.Invoke(this, new TextChangedEventArgs(oldValue, newValue));
    }

    public class Entry : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;
        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;
        public new static readonly BindableProperty PlaceholderColorProperty = InputView.PlaceholderColorProperty;
        public new static readonly BindableProperty TextColorProperty = InputView.TextColorProperty;
        public new static readonly BindableProperty FontSizeProperty = InputView.FontSizeProperty;
        public new static readonly BindableProperty FontAttributesProperty = InputView.FontAttributesProperty;
        public new static readonly BindableProperty FontFamilyProperty = InputView.FontFamilyProperty;
        public static readonly BindableProperty IsPasswordProperty = BP.Make<Entry>(nameof(IsPassword), typeof(bool), false);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Make<Entry>(nameof(HorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BP.Make<Entry>(nameof(VerticalTextAlignment), typeof(TextAlignment), TextAlignment.Center);
        public static readonly BindableProperty ReturnTypeProperty = BP.Make<Entry>(nameof(ReturnType), typeof(ReturnType), ReturnType.Default);
        public static readonly BindableProperty ReturnCommandProperty = BP.Make<Entry>(nameof(ReturnCommand), typeof(ICommand));
        public static readonly BindableProperty ReturnCommandParameterProperty = BP.Make<Entry>(nameof(ReturnCommandParameter), typeof(object));
        public static readonly BindableProperty ClearButtonVisibilityProperty = BP.Make<Entry>(nameof(ClearButtonVisibility), typeof(ClearButtonVisibility), ClearButtonVisibility.Never);
        public static readonly BindableProperty CursorPositionProperty = BP.Make<Entry>(nameof(CursorPosition), typeof(int), 0);
        public static readonly BindableProperty SelectionLengthProperty = BP.Make<Entry>(nameof(SelectionLength), typeof(int), 0);
        public static readonly BindableProperty IsTextPredictionEnabledProperty = BP.Make<Entry>(nameof(IsTextPredictionEnabled), typeof(bool), true);
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public ReturnType ReturnType { get => (ReturnType)GetValue(ReturnTypeProperty); set => SetValue(ReturnTypeProperty, value); }
        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }
        public object ReturnCommandParameter { get => GetValue(ReturnCommandParameterProperty); set => SetValue(ReturnCommandParameterProperty, value); }
        public ClearButtonVisibility ClearButtonVisibility { get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty); set => SetValue(ClearButtonVisibilityProperty, value); }
        public int CursorPosition { get => (int)GetValue(CursorPositionProperty); set => SetValue(CursorPositionProperty, value); }
        public int SelectionLength { get => (int)GetValue(SelectionLengthProperty); set => SetValue(SelectionLengthProperty, value); }
        public bool IsTextPredictionEnabled { get => (bool)GetValue(IsTextPredictionEnabledProperty); set => SetValue(IsTextPredictionEnabledProperty, value); }
        public event EventHandler Completed;
        public void SendCompleted()
        {
            if (!IsEnabled) return;
            Completed?.Invoke(this, EventArgs.Empty);
            var cmd = ReturnCommand;
            if (cmd != null && cmd.CanExecute(ReturnCommandParameter)) cmd.Execute(ReturnCommandParameter);
        }
    }

    public class Editor : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;
        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;
        public new static readonly BindableProperty TextColorProperty = InputView.TextColorProperty;
        public new static readonly BindableProperty FontSizeProperty = InputView.FontSizeProperty;
        public new static readonly BindableProperty FontAttributesProperty = InputView.FontAttributesProperty;
        public static readonly BindableProperty AutoSizeProperty = BP.Make<Editor>(nameof(AutoSize), typeof(EditorAutoSizeOption), EditorAutoSizeOption.Disabled);
        public EditorAutoSizeOption AutoSize { get => (EditorAutoSizeOption)GetValue(AutoSizeProperty); set => SetValue(AutoSizeProperty, value); }
        public event EventHandler Completed;
        public void SendCompleted() { if (IsEnabled) Completed?.Invoke(this, EventArgs.Empty); }
    }

    public enum EditorAutoSizeOption { Disabled, TextChanges }

    public class SearchBar : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;
        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;
        public new static readonly BindableProperty TextColorProperty = InputView.TextColorProperty;
        public new static readonly BindableProperty FontSizeProperty = InputView.FontSizeProperty;
        public static readonly BindableProperty SearchCommandProperty = BP.Make<SearchBar>(nameof(SearchCommand), typeof(ICommand));
        public static readonly BindableProperty SearchCommandParameterProperty = BP.Make<SearchBar>(nameof(SearchCommandParameter), typeof(object));
        public static readonly BindableProperty CancelButtonColorProperty = BP.Make<SearchBar>(nameof(CancelButtonColor), typeof(Color), Color.Default);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Make<SearchBar>(nameof(HorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Start);
        public ICommand SearchCommand { get => (ICommand)GetValue(SearchCommandProperty); set => SetValue(SearchCommandProperty, value); }
        public object SearchCommandParameter { get => GetValue(SearchCommandParameterProperty); set => SetValue(SearchCommandParameterProperty, value); }
        public Color CancelButtonColor { get => (Color)GetValue(CancelButtonColorProperty); set => SetValue(CancelButtonColorProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public event EventHandler SearchButtonPressed;
        public void OnSearchButtonPressed()
        {
            var cmd = SearchCommand;
            if (cmd != null && !cmd.CanExecute(SearchCommandParameter)) return;
            cmd?.Execute(SearchCommandParameter);
            SearchButtonPressed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BP.Make<Button>(nameof(Text), typeof(string));
        public static readonly BindableProperty TextColorProperty = BP.Make<Button>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<Button>(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontAttributesProperty = BP.Make<Button>(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BP.Make<Button>(nameof(FontFamily), typeof(string));
        public static readonly BindableProperty BorderColorProperty = BP.Make<Button>(nameof(BorderColor), typeof(Color), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BP.Make<Button>(nameof(BorderWidth), typeof(double), -1d);
        public static readonly BindableProperty CornerRadiusProperty = BP.Make<Button>(nameof(CornerRadius), typeof(int), -1);
        public static readonly BindableProperty PaddingProperty = BP.Make<Button>(nameof(Padding), typeof(Thickness), default(Thickness));
        public static readonly BindableProperty ImageSourceProperty = BP.Make<Button>(nameof(ImageSource), typeof(ImageSource));
        public static readonly BindableProperty CommandProperty = BP.Make<Button>(nameof(Command), typeof(ICommand));
        public static readonly BindableProperty CommandParameterProperty = BP.Make<Button>(nameof(CommandParameter), typeof(object));
        public static readonly BindableProperty TextTransformProperty = BP.Make<Button>(nameof(TextTransform), typeof(TextTransform), TextTransform.Default);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public TextTransform TextTransform { get => (TextTransform)GetValue(TextTransformProperty); set => SetValue(TextTransformProperty, value); }
        public Font Font { get => Font.SystemFontOfSize(FontSize, FontAttributes); set { FontSize = value.FontSize; FontAttributes = value.FontAttributes; } }
        public event EventHandler Clicked;
        public event EventHandler Pressed;
        public event EventHandler Released;
        /// <summary>
        /// Here IsEnabled is not tied to Command.CanExecute, so a button whose command cannot
        /// execute stays enabled and still raises Clicked. In Xamarin.Forms such a button is
        /// disabled while CanExecute returns false.
        /// </summary>
        public void SendClicked()
        {
            if (!IsEnabled) return;
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
        public void SendPressed() { if (IsEnabled) Pressed?.Invoke(this, EventArgs.Empty); }
        public void SendReleased() { if (IsEnabled) Released?.Invoke(this, EventArgs.Empty); }
    }

    public class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = BP.Make<ImageButton>(nameof(Source), typeof(ImageSource));
        public static readonly BindableProperty CommandProperty = BP.Make<ImageButton>(nameof(Command), typeof(ICommand));
        public static readonly BindableProperty CommandParameterProperty = BP.Make<ImageButton>(nameof(CommandParameter), typeof(object));
        public static readonly BindableProperty AspectProperty = BP.Make<ImageButton>(nameof(Aspect), typeof(Aspect), Aspect.AspectFit);
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public event EventHandler Clicked;
        public void SendClicked()
        {
            if (!IsEnabled) return;
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BP.Make<Image>(nameof(Source), typeof(ImageSource));
        public static readonly BindableProperty AspectProperty = BP.Make<Image>(nameof(Aspect), typeof(Aspect), Aspect.AspectFit);
        public static readonly BindableProperty IsOpaqueProperty = BP.Make<Image>(nameof(IsOpaque), typeof(bool), false);
        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
        public bool IsOpaque { get => (bool)GetValue(IsOpaqueProperty); set => SetValue(IsOpaqueProperty, value); }
        /// <summary>
        /// IsLoading is always false in this stub. In Xamarin.Forms it is true while the image
        /// source is still loading.
        /// </summary>
        public bool IsLoading => false;
    }

    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BP.Make<Switch>(nameof(IsToggled), typeof(bool), false, (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)), BindingMode.TwoWay);
        public static readonly BindableProperty OnColorProperty = BP.Make<Switch>(nameof(OnColor), typeof(Color), Color.Default);
        public static readonly BindableProperty ThumbColorProperty = BP.Make<Switch>(nameof(ThumbColor), typeof(Color), Color.Default);
        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }
        public Color ThumbColor { get => (Color)GetValue(ThumbColorProperty); set => SetValue(ThumbColorProperty, value); }
        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class CheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BP.Make<CheckBox>(nameof(IsChecked), typeof(bool), false, (b, o, n) => ((CheckBox)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)), BindingMode.TwoWay);
        public static readonly BindableProperty ColorProperty = BP.Make<CheckBox>(nameof(Color), typeof(Color), Color.Default);
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
    }

    public class Slider : View
    {
        /// <summary>
        /// Changing Minimum or Maximum does not re-clamp the current Value here; Value is only
        /// clamped when it is itself set. Xamarin.Forms clamps the current Value into the new range
        /// when either bound changes.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BP.Make<Slider>(nameof(Minimum), typeof(double), 0d);
        public static readonly BindableProperty MaximumProperty = BP.Make<Slider>(nameof(Maximum), typeof(double), 1d);
        public static readonly BindableProperty ValueProperty = BP.Make<Slider>(nameof(Value), typeof(double), 0d, (b, o, n) => ((Slider)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)), BindingMode.TwoWay,
            (b, v) => Math.Max(((Slider)b).Minimum, Math.Min(((Slider)b).Maximum, (double)v)));
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }

    public class Stepper : View
    {
        /// <summary>
        /// As with Slider, changing Minimum or Maximum does not re-clamp the current Value here,
        /// unlike Xamarin.Forms, where Value is moved into the new range.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BP.Make<Stepper>(nameof(Minimum), typeof(double), 0d);
        public static readonly BindableProperty MaximumProperty = BP.Make<Stepper>(nameof(Maximum), typeof(double), 100d);
        public static readonly BindableProperty IncrementProperty = BP.Make<Stepper>(nameof(Increment), typeof(double), 1d);
        public static readonly BindableProperty ValueProperty = BP.Make<Stepper>(nameof(Value), typeof(double), 0d, (b, o, n) => ((Stepper)b).ValueChanged?.Invoke(b, new ValueChangedEventArgs((double)o, (double)n)), BindingMode.TwoWay,
            (b, v) => Math.Max(((Stepper)b).Minimum, Math.Min(((Stepper)b).Maximum, (double)v)));
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Increment { get => (double)GetValue(IncrementProperty); set => SetValue(IncrementProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public event EventHandler<ValueChangedEventArgs> ValueChanged;
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BP.Make<Picker>(nameof(Title), typeof(string));
        public static readonly BindableProperty TitleColorProperty = BP.Make<Picker>(nameof(TitleColor), typeof(Color), Color.Default);
        public static readonly BindableProperty TextColorProperty = BP.Make<Picker>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<Picker>(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontAttributesProperty = BP.Make<Picker>(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BP.Make<Picker>(nameof(FontFamily), typeof(string));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BP.Make<Picker>(nameof(HorizontalTextAlignment), typeof(TextAlignment), TextAlignment.Start);
        public static readonly BindableProperty SelectedIndexProperty = BP.Make<Picker>(nameof(SelectedIndex), typeof(int), -1, (b, o, n) => ((Picker)b).OnIndexChanged(), BindingMode.TwoWay,
            (b, v) => ((Picker)b).Items.Count == 0 ? -1 : Math.Max(-1, Math.Min((int)v, ((Picker)b).Items.Count - 1)));
        public static readonly BindableProperty SelectedItemProperty = BP.Make<Picker>(nameof(SelectedItem), typeof(object), null, (b, o, n) => ((Picker)b).OnItemChanged(n), BindingMode.TwoWay);
        public static readonly BindableProperty ItemsSourceProperty = BP.Make<Picker>(nameof(ItemsSource), typeof(IList), null, (b, o, n) => ((Picker)b).OnItemsSourceChanged(o as IList, n as IList));
        readonly ObservableCollection<string> _items = new ObservableCollection<string>();
        BindingBase _display;
        bool _resetting;

        public Picker() { _items.CollectionChanged += (s, e) => { if (!_resetting) Clamp(); }; }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public IList<string> Items => _items;
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public BindingBase ItemDisplayBinding { get => _display; set { _display = value; ResetItems(); } }
        public event EventHandler SelectedIndexChanged;

        string Display(object item)
        {
            if (item == null) return null;
            // From a Binding, only Path and StringFormat are applied here, so a Converter or any
            // other binding setting is ignored. A BindingBase that is not a Binding falls back to
            // ToString. Xamarin.Forms applies the whole ItemDisplayBinding to each item.
            if (_display is Binding b) { var v = BindingExpression.Evaluate(item, b.Path); if (b.StringFormat != null && v != null) v = string.Format(b.StringFormat, v); return v?.ToString(); }
            return item.ToString();
        }

        void OnItemsSourceChanged(IList o, IList n)
        {
            if (o is INotifyCollectionChanged oc) oc.CollectionChanged -= SourceChanged;
            if (n is INotifyCollectionChanged nc) nc.CollectionChanged += SourceChanged;
            ResetItems();
        }

        void SourceChanged(object s, NotifyCollectionChangedEventArgs e) => ResetItems();

        void ResetItems()
        {
            if (ItemsSource == null) return;
            _resetting = true;
            _items.Clear();
            foreach (var i in ItemsSource) _items.Add(Display(i));
            _resetting = false;
            Clamp();
        }

        void Clamp()
        {
            int old = SelectedIndex;
            SetValueCore(SelectedIndexProperty, old, Src.Local);
            if (SelectedIndex == old) UpdateItem();
        }

        void OnIndexChanged() { UpdateItem(); SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }

        void UpdateItem()
        {
            int i = SelectedIndex;
            object item = i < 0 ? null : ItemsSource != null ? (i < ItemsSource.Count ? ItemsSource[i] : null) : (i < _items.Count ? _items[i] : null);
            if (!Equals(SelectedItem, item)) SetValueCore(SelectedItemProperty, item, Src.Local);
        }

        void OnItemChanged(object item)
        {
            int i = item == null ? -1 : ItemsSource != null ? ItemsSource.IndexOf(item) : _items.IndexOf(item as string ?? item.ToString());
            if (i != SelectedIndex) SetValueCore(SelectedIndexProperty, i, Src.Local);
        }
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty FormatProperty = BP.Make<DatePicker>(nameof(Format), typeof(string), "d");
        public static readonly BindableProperty DateProperty = BP.Make<DatePicker>(nameof(Date), typeof(DateTime), null, (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)), BindingMode.TwoWay,
            (b, v) => { var p = (DatePicker)b; var d = ((DateTime)v).Date; return d < p.MinimumDate ? p.MinimumDate : d > p.MaximumDate ? p.MaximumDate : d; });
        public static readonly BindableProperty MinimumDateProperty = BP.Make<DatePicker>(nameof(MinimumDate), typeof(DateTime), new DateTime(1900, 1, 1));
        public static readonly BindableProperty MaximumDateProperty = BP.Make<DatePicker>(nameof(MaximumDate), typeof(DateTime), new DateTime(2100, 12, 31));
        public static readonly BindableProperty TextColorProperty = BP.Make<DatePicker>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<DatePicker>(nameof(FontSize), typeof(double), -1d);
        public static readonly BindableProperty FontAttributesProperty = BP.Make<DatePicker>(nameof(FontAttributes), typeof(FontAttributes), FontAttributes.None);
        public static readonly BindableProperty FontFamilyProperty = BP.Make<DatePicker>(nameof(FontFamily), typeof(string));
        public DatePicker() { SetValueCore(DateProperty, DateTime.Today, Src.Default); }
        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public DateTime MaximumDate { get => (DateTime)GetValue(MaximumDateProperty); set => SetValue(MaximumDateProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class TimePicker : View
    {
        public static readonly BindableProperty FormatProperty = BP.Make<TimePicker>(nameof(Format), typeof(string), "t");
        /// <summary>
        /// Time is not validated in this stub, so negative values or values of a day or more are
        /// accepted. Xamarin.Forms rejects such a value with an exception when it is set.
        /// </summary>
        public static readonly BindableProperty TimeProperty = BP.Make<TimePicker>(nameof(Time), typeof(TimeSpan), TimeSpan.Zero, null, BindingMode.TwoWay);
        public static readonly BindableProperty TextColorProperty = BP.Make<TimePicker>(nameof(TextColor), typeof(Color), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BP.Make<TimePicker>(nameof(FontSize), typeof(double), -1d);
        public string Format { get => (string)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }
        public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BP.Make<MenuItem>(nameof(Text), typeof(string));
        public static readonly BindableProperty CommandProperty = BP.Make<MenuItem>(nameof(Command), typeof(ICommand));
        public static readonly BindableProperty CommandParameterProperty = BP.Make<MenuItem>(nameof(CommandParameter), typeof(object));
        public static readonly BindableProperty IconImageSourceProperty = BP.Make<MenuItem>(nameof(IconImageSource), typeof(ImageSource));
        public static readonly BindableProperty IsDestructiveProperty = BP.Make<MenuItem>(nameof(IsDestructive), typeof(bool), false);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        public FileImageSource Icon { get => IconImageSource as FileImageSource; set => IconImageSource = value; }
        public bool IsDestructive { get => (bool)GetValue(IsDestructiveProperty); set => SetValue(IsDestructiveProperty, value); }
        public event EventHandler Clicked;
        public void Activate()
        {
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter)) cmd.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItem() { }
        public ToolbarItem(string name, string icon, Action activated, ToolbarItemOrder order = ToolbarItemOrder.Default, int priority = 0)
        {
            Text = name; if (!string.IsNullOrEmpty(icon)) IconImageSource = icon; Order = order; Priority = priority;
            if (activated != null) Clicked += (s, e) => activated();
        }
        public ToolbarItemOrder Order { get; set; }
        public int Priority { get; set; }
    }
}
