// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): bindable properties, bindings with change tracking, commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public sealed class BindableProperty
    {
        public static readonly object UnsetValue = new object();
        BindableProperty() { }
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsReadOnly { get; private set; }
        internal bool IsAttached;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal ValidateValueDelegate Validate;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate DefaultCreator;

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            // Only the name is checked here. Xamarin.Forms also throws ArgumentNullException for a
            // null returnType or declaringType. This stub fails on a null returnType with
            // NullReferenceException and accepts a null declaringType.
            if (propertyName == null) throw new ArgumentNullException(nameof(propertyName));
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null) defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue)) defaultValue = XamlConvert.ConvertValue(defaultValue, returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, DefaultCreator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            p.IsAttached = true;
            return p;
        }

        public static BindablePropertyKey CreateReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            p.IsReadOnly = true;
            return new BindablePropertyKey(p);
        }

        public static BindablePropertyKey CreateAttachedReadOnly(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode = BindingMode.OneWayToSource, ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var k = CreateReadOnly(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            k.BindableProperty.IsAttached = true;
            return k;
        }

        public override string ToString() => DeclaringType?.Name + "." + PropertyName;
    }

    public sealed class BindablePropertyKey
    {
        internal BindablePropertyKey(BindableProperty property) { BindableProperty = property; }
        public BindableProperty BindableProperty { get; }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal enum Src : byte { Local, Binding, Dynamic, Style, Inherited, Default }
        internal sealed class Slot { public object Value; public bool Set; public Src Source; public BindingExpression Binding; public string DynamicKey; }
        internal readonly Dictionary<BindableProperty, Slot> Slots = new Dictionary<BindableProperty, Slot>();
        internal object InheritedContext;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject), null,
            propertyChanged: (b, o, n) => { b.ApplyBindings(); b.OnBindingContextChanged(); });

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext { get => GetValue(BindingContextProperty); set => SetValue(BindingContextProperty, value); }

        internal Slot GetSlot(BindableProperty p, bool create = true)
        {
            if (!Slots.TryGetValue(p, out var s) && create) Slots[p] = s = new Slot();
            return s;
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (Slots.TryGetValue(property, out var s) && s.Set) return s.Value;
            if (property.DefaultCreator != null)
            {
                var v = property.DefaultCreator(this);
                s = GetSlot(property);
                s.Value = v; s.Set = true; s.Source = Src.Default;
                return v;
            }
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty targetProperty) => Slots.TryGetValue(targetProperty, out var s) && s.Set && s.Source != Src.Default && s.Source != Src.Inherited;

        public void SetValue(BindableProperty property, object value)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            SetLocal(property, value);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value) => SetLocal(propertyKey.BindableProperty, value);

        internal void SetLocal(BindableProperty property, object value)
        {
            var s = GetSlot(property, false);
            if (s != null)
            {
                if (s.Binding != null && (s.Binding.Mode == BindingMode.OneWay || s.Binding.Mode == BindingMode.OneTime)) RemoveBinding(property);
                s.DynamicKey = null;
            }
            SetValueCore(property, value, Src.Local);
        }

        internal void SetValueCore(BindableProperty p, object value, Src src)
        {
            if (value != null && !p.ReturnType.IsInstanceOfType(value))
            {
                // Outside bindings, a value that fails conversion throws ArgumentException in this
                // stub. Xamarin.Forms logs a warning and ignores the set.
                try { value = XamlConvert.ConvertValue(value, p.ReturnType); }
                catch (Exception ex)
                {
                    if (src == Src.Binding) value = p.DefaultValue;
                    else throw new ArgumentException($"Value is an invalid value for {p.PropertyName}", nameof(value), ex);
                }
            }
            // Null for a non-nullable value type is replaced here by the property's default.
            // Xamarin.Forms treats it as a failed conversion, logs a warning and keeps the old
            // value.
            if (value == null && p.ReturnType.IsValueType && Nullable.GetUnderlyingType(p.ReturnType) == null) value = p.DefaultValue;
            if (p.Validate != null && !p.Validate(this, value)) throw new ArgumentException($"Value is an invalid value for {p.PropertyName}", nameof(value));
            if (p.Coerce != null) value = p.Coerce(this, value);
            var s = GetSlot(p);
            if (src == Src.Style && s.Set && s.Source != Src.Style && s.Source != Src.Default) return;
            var old = GetValue(p);
            bool same = Equals(old, value);
            if (!same)
            {
                p.Changing?.Invoke(this, old, value);
                OnPropertyChanging(p.PropertyName);
            }
            s.Value = value; s.Set = true; s.Source = src;
            if (same) return;
            p.Changed?.Invoke(this, old, value);
            OnPropertyChanged(p.PropertyName);
            var b = s.Binding;
            if (b != null && src != Src.Binding && (b.Mode == BindingMode.TwoWay || b.Mode == BindingMode.OneWayToSource)) b.WriteBack(value);
        }

        public void ClearValue(BindableProperty property)
        {
            if (property.IsReadOnly) throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            ClearValueCore(property);
        }

        public void ClearValue(BindablePropertyKey propertyKey) => ClearValueCore(propertyKey.BindableProperty);

        internal void ClearValueCore(BindableProperty p)
        {
            if (!Slots.TryGetValue(p, out var s) || !s.Set) return;
            var old = s.Value;
            var def = p.DefaultValue;
            if (p == BindingContextProperty) def = InheritedContext;
            bool same = Equals(old, def);
            if (!same) { p.Changing?.Invoke(this, old, def); OnPropertyChanging(p.PropertyName); }
            s.Set = false; s.Value = null;
            if (p == BindingContextProperty && def != null) { s.Set = true; s.Value = def; s.Source = Src.Inherited; }
            if (!same) { p.Changed?.Invoke(this, old, def); OnPropertyChanged(p.PropertyName); }
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (targetProperty == null) throw new ArgumentNullException(nameof(targetProperty));
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            var s = GetSlot(targetProperty);
            s.DynamicKey = null;
            var expr = new BindingExpression(this, targetProperty, (Binding)binding);
            s.Binding = expr;
            expr.Apply(targetProperty == BindingContextProperty ? InheritedContext : BindingContext);
        }

        public void RemoveBinding(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s?.Binding == null) return;
            s.Binding.Detach();
            s.Binding = null;
        }

        internal void ApplyBindings()
        {
            var ctx = BindingContext;
            foreach (var kv in Slots.ToList())
                if (kv.Value.Binding != null && kv.Key != BindingContextProperty) kv.Value.Binding.Apply(ctx);
        }

        protected void UnapplyBindings()
        {
            foreach (var s in Slots.Values) s.Binding?.Detach();
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            bindable.InheritedContext = value;
            var s = bindable.GetSlot(BindingContextProperty, false);
            if (s?.Binding != null) { s.Binding.Apply(value); return; }
            if (s != null && s.Set && s.Source != Src.Inherited) return;
            bindable.SetValueCore(BindingContextProperty, value, Src.Inherited);
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
            => self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        internal BindingBase() { }
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public static readonly object DoNothing = new object();
        public Binding() { }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }
    }

    internal sealed class BindingExpression
    {
        readonly BindableObject _target;
        readonly BindableProperty _prop;
        readonly Binding _binding;
        readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> _subs = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        readonly List<(string Name, string Index)> _parts;
        object _source;
        bool _applied;

        public BindingExpression(BindableObject target, BindableProperty prop, Binding binding)
        {
            _target = target; _prop = prop; _binding = binding; _parts = ParsePath(binding.Path);
        }

        public BindingMode Mode => _binding.Mode == BindingMode.Default ? _prop.DefaultBindingMode : _binding.Mode;

        internal static List<(string, string)> ParsePath(string path)
        {
            var parts = new List<(string, string)>();
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".") return parts;
            foreach (var raw in path.Trim().Split('.'))
            {
                var seg = raw.Trim();
                if (seg.Length == 0) continue;
                int b = seg.IndexOf('[');
                if (b < 0) { parts.Add((seg, null)); continue; }
                if (b > 0) parts.Add((seg.Substring(0, b), null));
                while (b >= 0)
                {
                    int e = seg.IndexOf(']', b);
                    parts.Add((null, seg.Substring(b + 1, e - b - 1).Trim()));
                    b = seg.IndexOf('[', e);
                }
            }
            return parts;
        }

        public void Apply(object context)
        {
            Detach();
            _source = _binding.Source ?? context;
            if (Mode == BindingMode.OneWayToSource) { WriteBack(_target.GetValue(_prop)); return; }
            Refresh();
        }

        public void Detach()
        {
            foreach (var (o, h) in _subs) o.PropertyChanged -= h;
            _subs.Clear();
        }

        void Refresh()
        {
            Detach();
            if (_source == null)
            {
                if (_applied) _target.SetValueCore(_prop, _binding.FallbackValue ?? _prop.DefaultValue, BindableObject.Src.Binding);
                return;
            }
            object v;
            if (TryWalk(_source, _parts.Count, Mode != BindingMode.OneTime, out var raw))
            {
                try { v = ToTarget(raw); }
                catch (Exception) { v = _binding.FallbackValue ?? _prop.DefaultValue; }
            }
            else v = _binding.FallbackValue ?? _prop.DefaultValue;
            if (v == Binding.DoNothing) return;
            _applied = true;
            _target.SetValueCore(_prop, v, BindableObject.Src.Binding);
        }

        object ToTarget(object value)
        {
            if (_binding.Converter != null) value = _binding.Converter.Convert(value, _prop.ReturnType, _binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == Binding.DoNothing || value == BindableProperty.UnsetValue) return value == BindableProperty.UnsetValue ? _prop.DefaultValue : value;
            if (value != null && _binding.StringFormat != null) value = string.Format(_binding.StringFormat, value);
            if (value == null && _binding.TargetNullValue != null) value = _binding.TargetNullValue;
            return value;
        }

        bool TryWalk(object cur, int count, bool subscribe, out object value)
        {
            value = cur;
            for (int i = 0; i < count; i++)
            {
                if (cur == null) return false;
                var part = _parts[i];
                if (subscribe && cur is INotifyPropertyChanged npc)
                {
                    var name = part.Name;
                    PropertyChangedEventHandler h = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || (name == null && (e.PropertyName == "Item[]" || e.PropertyName == "Item" || e.PropertyName == "Count"))) Refresh();
                    };
                    npc.PropertyChanged += h;
                    _subs.Add((npc, h));
                }
                if (!GetPart(cur, part, out cur)) return false;
            }
            value = cur;
            return true;
        }

        internal static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static PropertyInfo FindIndexer(Type t, string index, out object arg)
        {
            arg = null;
            foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var ps = p.GetIndexParameters();
                if (ps.Length != 1) continue;
                if (ps[0].ParameterType == typeof(int) && int.TryParse(index, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) { arg = i; return p; }
                if (ps[0].ParameterType == typeof(string) || ps[0].ParameterType == typeof(object)) { arg = index; return p; }
            }
            return null;
        }

        internal static bool GetPart(object cur, (string Name, string Index) part, out object value)
        {
            value = null;
            if (part.Name != null)
            {
                var p = FindProperty(cur.GetType(), part.Name);
                if (p == null || !p.CanRead) return false;
                value = p.GetValue(cur);
                return true;
            }
            if (cur is IList l && int.TryParse(part.Index, NumberStyles.Integer, CultureInfo.InvariantCulture, out var idx))
            {
                if (idx < 0 || idx >= l.Count) return false;
                value = l[idx];
                return true;
            }
            var ip = FindIndexer(cur.GetType(), part.Index, out var arg);
            if (ip == null) return false;
            try { value = ip.GetValue(cur, new[] { arg }); return true; }
            catch (TargetInvocationException) { return false; }
        }

        internal static object Evaluate(object source, string path)
        {
            object cur = source;
            foreach (var part in ParsePath(path))
            {
                if (cur == null || !GetPart(cur, part, out cur)) return null;
            }
            return cur;
        }

        public void WriteBack(object value)
        {
            if (_source == null || _parts.Count == 0) return;
            if (!TryWalk(_source, _parts.Count - 1, false, out var owner) || owner == null) return;
            var last = _parts[_parts.Count - 1];
            PropertyInfo p; object arg = null;
            if (last.Name != null) p = FindProperty(owner.GetType(), last.Name);
            else p = FindIndexer(owner.GetType(), last.Index, out arg);
            if (p == null || !p.CanWrite) return;
            if (_binding.Converter != null) value = _binding.Converter.ConvertBack(value, p.PropertyType, _binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (value == Binding.DoNothing) return;
            try
            {
                value = XamlConvert.ConvertValue(value, p.PropertyType);
            }
            catch (Exception) { return; }
            if (arg != null) p.SetValue(owner, value, new[] { arg });
            else p.SetValue(owner, value);
        }
    }

    public sealed class Command : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<object, bool> _canExecute;
        public Command(Action<object> execute) { _execute = execute ?? throw new ArgumentNullException(nameof(execute)); }
        public Command(Action execute) : this(o => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
        /// <summary>
        /// A null canExecute is accepted here and makes the command always executable.
        /// Xamarin.Forms throws ArgumentNullException for it.
        /// </summary>
        public Command(Action<object> execute, Func<object, bool> canExecute) : this(execute) { _canExecute = canExecute; }
        /// <summary>
        /// Unlike Xamarin.Forms, neither delegate is checked for null here. A null argument
        /// surfaces only when the command is executed or queried.
        /// </summary>
        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute()) { }
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;
        public void Execute(object parameter) => _execute(parameter);
        public event EventHandler CanExecuteChanged;
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// This class stands alone here. In Xamarin.Forms, Command&lt;T&gt; derives from Command, so it
    /// can be used wherever a Command is expected.
    /// </summary>
    public sealed class Command<T> : ICommand
    {
        readonly Action<T> _execute;
        readonly Func<T, bool> _canExecute;
        /// <summary>
        /// Unlike Xamarin.Forms, this stub does not check execute for null at construction. A null
        /// execute fails with NullReferenceException on the first Execute instead of
        /// ArgumentNullException.
        /// </summary>
        public Command(Action<T> execute) { _execute = execute; }
        public Command(Action<T> execute, Func<T, bool> canExecute) { _execute = execute; _canExecute = canExecute; }
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter is T t ? t : default) ?? true;
        /// <summary>
        /// A parameter that is not a T is passed on as default(T) here. Xamarin.Forms skips the
        /// action and reports CanExecute as false for a parameter of the wrong type, allowing null
        /// only when T accepts null.
        /// </summary>
        public void Execute(object parameter) => _execute(parameter is T t ? t : default);
        public event EventHandler CanExecuteChanged;
        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
