// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): Element tree, resources, styles, dynamic resources, name scopes, behaviors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    public abstract class Element : BindableObject, INameScope
    {
        public static readonly BindableProperty ClassIdProperty = BindableProperty.Create(nameof(ClassId), typeof(string), typeof(Element));
        public static readonly BindableProperty AutomationIdProperty = BindableProperty.Create(nameof(AutomationId), typeof(string), typeof(Element));
        internal readonly List<Element> Children = new List<Element>();
        Element _parent;
        string _styleId;

        public Guid Id { get; } = Guid.NewGuid();
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
        public string StyleId { get => _styleId; set { if (_styleId == value) return; _styleId = value; OnPropertyChanged(); } }
        public virtual IReadOnlyList<Element> LogicalChildren => Children;
        public Element RealParent => _parent;

        public event EventHandler<ElementEventArgs> ChildAdded;
        public event EventHandler<ElementEventArgs> ChildRemoved;
        public event EventHandler ParentSet;

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value) return;
                OnPropertyChanging();
                _parent = value;
                if (value != null) SetInheritedBindingContext(this, value.BindingContext);
                OnParentSet();
                OnPropertyChanged();
            }
        }

        protected virtual void OnParentSet()
        {
            if (_parent != null) ReapplyDynamicResources();
            ParentSet?.Invoke(this, EventArgs.Empty);
        }

        protected internal void AddLogicalChild(Element child)
        {
            if (child == null || Children.Contains(child)) return;
            Children.Add(child);
            OnChildAdded(child);
        }

        protected internal void InsertLogicalChild(int index, Element child)
        {
            if (child == null || Children.Contains(child)) return;
            Children.Insert(Math.Min(index, Children.Count), child);
            OnChildAdded(child);
        }

        protected internal void RemoveLogicalChild(Element child)
        {
            int i = child == null ? -1 : Children.IndexOf(child);
            if (i < 0) return;
            Children.RemoveAt(i);
            OnChildRemoved(child, i);
        }

        protected virtual void OnChildAdded(Element child)
        {
            child.Parent = this;
            ChildAdded?.Invoke(this, new ElementEventArgs(child));
        }

        protected virtual void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            if (child.Parent == this) child.Parent = null;
            ChildRemoved?.Invoke(this, new ElementEventArgs(child));
        }

        internal virtual IEnumerable<BindableObject> ContextChildren => Children;

        protected override void OnBindingContextChanged()
        {
            var ctx = BindingContext;
            foreach (var c in ContextChildren.ToList()) SetInheritedBindingContext(c, ctx);
            base.OnBindingContextChanged();
        }

        public object FindByName(string name)
        {
            var scope = GetNameScope();
            if (scope == null) throw new InvalidOperationException("this element is not in a namescope");
            return scope.FindByName(name);
        }

        internal INameScope GetNameScope()
        {
            for (Element e = this; e != null; e = e._parent)
            {
                var ns = NameScope.GetNameScope(e);
                if (ns != null) return ns;
            }
            return null;
        }

        void INameScope.RegisterName(string name, object scopedElement)
        {
            var ns = GetNameScope();
            if (ns == null) NameScope.SetNameScope(this, ns = new NameScope());
            ns.RegisterName(name, scopedElement);
        }

        void INameScope.UnregisterName(string name) => GetNameScope()?.UnregisterName(name);

        static readonly List<WeakReference<Element>> DynamicHolders = new List<WeakReference<Element>>();

        static Element()
        {
            ResourceDictionary.ValuesChanged += key =>
            {
                List<Element> live;
                lock (DynamicHolders)
                {
                    DynamicHolders.RemoveAll(w => !w.TryGetTarget(out _));
                    live = DynamicHolders.Select(w => w.TryGetTarget(out var e) ? e : null).Where(e => e != null).ToList();
                }
                foreach (var e in live) e.ResolveDynamic(key);
            };
        }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            RemoveBinding(property);
            var s = GetSlot(property);
            bool first = !Slots.Values.Any(x => x.DynamicKey != null);
            s.DynamicKey = key;
            if (first) lock (DynamicHolders) DynamicHolders.Add(new WeakReference<Element>(this));
            if (TryFindResource(key, out var v)) SetDynamicValue(property, v);
        }

        public void RemoveDynamicResource(BindableProperty property)
        {
            var s = GetSlot(property, false);
            if (s != null) s.DynamicKey = null;
        }

        void SetDynamicValue(BindableProperty p, object v)
        {
            if (v is Style st && p != NavigableElement.StyleProperty) v = null;
            SetValueCore(p, v, Src.Dynamic);
        }

        internal void ResolveDynamic(string key)
        {
            foreach (var kv in Slots.ToList())
            {
                var dk = kv.Value.DynamicKey;
                if (dk == null || (key != null && dk != key)) continue;
                if (TryFindResource(dk, out var v)) SetDynamicValue(kv.Key, v);
            }
        }

        internal void ReapplyDynamicResources()
        {
            ResolveDynamic(null);
            OnParentResourcesAvailable();
            foreach (var c in ContextChildren.OfType<Element>().ToList()) c.ReapplyDynamicResources();
        }

        internal virtual void OnParentResourcesAvailable() { }

        internal virtual ResourceDictionary OwnResources => null;

        public bool TryFindResource(string key, out object value)
        {
            Application seenApp = null;
            for (Element e = this; e != null; e = e._parent)
            {
                var rd = e.OwnResources;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
                if (e is Application a) seenApp = a;
            }
            var app = Application.Current;
            if (app != null && app != seenApp && app.OwnResources != null && app.OwnResources.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(NavigableElement), null,
            propertyChanged: (b, o, n) => { (o as Style)?.Unapply(b); (n as Style)?.Apply(b); });
        public static readonly BindableProperty NavigationProperty = BindableProperty.Create(nameof(Navigation), typeof(INavigation), typeof(NavigableElement));
        internal bool ImplicitStyleChecked;

        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        /// <summary>
        /// StyleClass is a plain stored list in this stub, so assigning it applies no class styles,
        /// unlike Xamarin.Forms, where setting StyleClass looks up and applies the matching class
        /// styles.
        /// </summary>
        public IList<string> StyleClass { get; set; }

        public INavigation Navigation
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                {
                    if (e is NavigationPage np) return np.NavigationImpl;
                    if (e is NavigableElement ne && ne.IsSet(NavigationProperty)) return (INavigation)ne.GetValue(NavigationProperty);
                }
                return Application.Current?.NavigationProxy ?? Application.DetachedNavigation;
            }
            internal set => SetValue(NavigationProperty, value);
        }

        internal override void OnParentResourcesAvailable()
        {
            if (ImplicitStyleChecked || IsSet(StyleProperty)) return;
            var key = GetType().FullName;
            // Only a Style keyed by this element's exact type name and targeting exactly that type
            // is applied implicitly here, so ApplyToDerivedTypes has no effect; in Xamarin.Forms,
            // an implicit style that sets ApplyToDerivedTypes also reaches subclasses of its
            // TargetType.
            if (TryFindResource(key, out var v) && v is Style st && st.TargetType == GetType())
            {
                ImplicitStyleChecked = true;
                SetValueCore(StyleProperty, st, Src.Style);
            }
        }
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
        public string TargetName { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property == null) return;
            if (Value is BindingBase b) { if (!target.IsSet(Property)) target.SetBinding(Property, b); }
            else if (Value is DynamicResource dr && target is Element e) { if (!target.IsSet(Property)) { e.SetDynamicResource(Property, dr.Key); var s = e.GetSlot(Property); if (s.Source == BindableObject.Src.Dynamic) s.Source = BindableObject.Src.Style; } }
            else target.SetValueCore(Property, Value, BindableObject.Src.Style);
        }
    }

    [ContentProperty("Setters")]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType)); }
        public Type TargetType { get; }
        public IList<Setter> Setters { get; } = new List<Setter>();
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public bool ApplyToDerivedTypes { get; set; }
        public bool CanCascade { get; set; }
        public string Class { get; set; }

        internal void Apply(BindableObject target)
        {
            BasedOn?.Apply(target);
            if (BasedOn == null && BaseResourceKey != null && target is Element e && e.TryFindResource(BaseResourceKey, out var b) && b is Style bs) bs.Apply(target);
            foreach (var s in Setters) s.Apply(target);
        }

        internal void Unapply(BindableObject target)
        {
            foreach (var kv in target.Slots.ToList())
                if (kv.Value.Set && kv.Value.Source == BindableObject.Src.Style) { kv.Value.DynamicKey = null; target.ClearValueCore(kv.Key); }
        }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
        internal static event Action<string> ValuesChanged;
        readonly ObservableCollection<ResourceDictionary> _merged = new ObservableCollection<ResourceDictionary>();

        public ResourceDictionary() { _merged.CollectionChanged += (s, e) => Notify(null); }
        internal static void Notify(string key) => ValuesChanged?.Invoke(key);

        public ICollection<ResourceDictionary> MergedDictionaries => _merged;
        /// <summary>
        /// Source only stores the Uri in this stub: no dictionary is loaded from it, and
        /// TryGetValue never consults it, whereas Xamarin.Forms uses the dictionary that Source
        /// names for lookups.
        /// </summary>
        public Uri Source { get; set; }

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out var v)) return v;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set { _inner[index] = value; Notify(index); }
        }

        public void Add(string key, object value)
        {
            if (_inner.ContainsKey(key)) throw new ArgumentException($"A resource with the key '{key}' is already present in the ResourceDictionary.");
            _inner.Add(key, value);
            Notify(key);
        }

        /// <summary>
        /// Class is ignored, so every style goes under its TargetType's FullName, and a second
        /// style for the same type silently replaces the first; Xamarin.Forms keys class styles
        /// separately and throws on a duplicate implicit-style key, as Add(key, value) does here.
        /// </summary>
        public void Add(Style style) { _inner[style.TargetType.FullName] = style; Notify(style.TargetType.FullName); }
        public void Add(ResourceDictionary mergedResourceDictionary) => _merged.Add(mergedResourceDictionary);

        public bool TryGetValue(string key, out object value)
        {
            if (key != null && _inner.TryGetValue(key, out value)) return true;
            for (int i = _merged.Count - 1; i >= 0; i--)
                if (_merged[i].TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public bool ContainsKey(string key) => _inner.ContainsKey(key);
        public bool Remove(string key) { var r = _inner.Remove(key); if (r) Notify(key); return r; }
        public void Clear() { _inner.Clear(); Notify(null); }
        public int Count => _inner.Count;
        public ICollection<string> Keys => _inner.Keys;
        public ICollection<object> Values => _inner.Values;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_inner).CopyTo(array, arrayIndex);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IAttachedObject
    {
        void AttachTo(BindableObject bindable);
        void DetachFrom(BindableObject bindable);
    }

    public abstract class Behavior : BindableObject, IAttachedObject
    {
        internal Behavior(Type associatedType) { AssociatedType = associatedType; }
        protected Type AssociatedType { get; }
        void IAttachedObject.AttachTo(BindableObject bindable)
        {
            // A null bindable fails this type test and gives InvalidOperationException in this
            // stub, while Xamarin.Forms checks for null first and throws ArgumentNullException.
            if (!AssociatedType.IsInstanceOfType(bindable)) throw new InvalidOperationException("bindable not an instance of AssociatedType");
            OnAttachedTo(bindable);
        }
        void IAttachedObject.DetachFrom(BindableObject bindable) => OnDetachingFrom(bindable);
        protected virtual void OnAttachedTo(BindableObject bindable) { }
        protected virtual void OnDetachingFrom(BindableObject bindable) { }
    }

    public abstract class Behavior<T> : Behavior where T : BindableObject
    {
        protected Behavior() : base(typeof(T)) { }
        protected override void OnAttachedTo(BindableObject bindable) { base.OnAttachedTo(bindable); OnAttachedTo((T)bindable); }
        protected virtual void OnAttachedTo(T bindable) { }
        protected override void OnDetachingFrom(BindableObject bindable) { OnDetachingFrom((T)bindable); base.OnDetachingFrom(bindable); }
        protected virtual void OnDetachingFrom(T bindable) { }
    }

    internal sealed class AttachedCollection<T> : ObservableCollection<T> where T : BindableObject, IAttachedObject
    {
        readonly BindableObject _owner;
        public AttachedCollection(BindableObject owner) { _owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); item.AttachTo(_owner); }
        protected override void RemoveItem(int index) { var item = this[index]; item.DetachFrom(_owner); base.RemoveItem(index); }
        protected override void ClearItems() { foreach (var i in this) i.DetachFrom(_owner); base.ClearItems(); }
        protected override void SetItem(int index, T item) { this[index].DetachFrom(_owner); base.SetItem(index, item); item.AttachTo(_owner); }
    }

    internal sealed class ElementCollection<T> : ObservableCollection<T> where T : Element
    {
        readonly Element _owner;
        readonly Action<T> _added, _removed;
        public ElementCollection(Element owner, Action<T> added = null, Action<T> removed = null) { _owner = owner; _added = added; _removed = removed; }
        protected override void InsertItem(int index, T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            base.InsertItem(index, item);
            _owner.InsertLogicalChild(LogicalIndex(index), item);
            _added?.Invoke(item);
        }
        int LogicalIndex(int index) => index == 0 ? 0 : _owner.Children.IndexOf(this[index - 1]) + 1;
        protected override void RemoveItem(int index) { var item = this[index]; base.RemoveItem(index); _owner.RemoveLogicalChild(item); _removed?.Invoke(item); }
        protected override void ClearItems() { var items = this.ToList(); base.ClearItems(); foreach (var i in items) { _owner.RemoveLogicalChild(i); _removed?.Invoke(i); } }
        protected override void SetItem(int index, T item) { RemoveItem(index); InsertItem(index, item); }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            try { return (T)element.FindByName(name); }
            catch (InvalidCastException ice) { throw new InvalidCastException($"The element named '{name}' is not of type {typeof(T).Name}.", ice); }
        }
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope), null);
        readonly Dictionary<string, object> _names = new Dictionary<string, object>();

        public object FindByName(string name) => name != null && _names.TryGetValue(name, out var o) ? o : null;

        public void RegisterName(string name, object scopedElement)
        {
            if (_names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope", nameof(name));
            _names[name] = scopedElement;
            if (scopedElement is Element e && string.IsNullOrEmpty(e.StyleId)) e.StyleId = name;
        }

        public void UnregisterName(string name) => _names.Remove(name);
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) => bindable.SetValue(NameScopeProperty, value);
    }

    public class DynamicResource
    {
        public DynamicResource(string key) { Key = key; }
        public string Key { get; }
    }

    public static class ResourceLoader
    {
        public static Func<ResourceLoadingQuery, string> ResourceProvider { get; set; }
        public static bool CanProvideContentFor(ResourceLoadingQuery rlq) => ResourceProvider?.Invoke(rlq) != null;

        public class ResourceLoadingQuery
        {
            public System.Reflection.AssemblyName AssemblyName { get; set; }
            public string ResourcePath { get; set; }
            public object Instance { get; set; }
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration { internal static class PlatformConfigurationMarker { } }
namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific { internal static class AndroidSpecificMarker { } }
namespace Xamarin.Forms.PlatformConfiguration.WindowsSpecific { internal static class WindowsSpecificMarker { } }
