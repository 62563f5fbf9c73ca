// Stand-in for Xamarin.Forms (Xamarin.Forms.Xaml): run-time XAML loader, markup extensions, XAML attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    public interface IMarkupExtension { object ProvideValue(IServiceProvider serviceProvider); }
    public interface IMarkupExtension<out T> : IMarkupExtension { new T ProvideValue(IServiceProvider serviceProvider); }
    public interface IProvideValueTarget { object TargetObject { get; } object TargetProperty { get; } }
    public interface IRootObjectProvider { object RootObject { get; } }
    public interface IReferenceProvider { object FindByName(string name); }
    public interface IXmlLineInfoProvider { IXmlLineInfo XmlLineInfo { get; } }
    public interface IXamlTypeResolver { Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null); bool TryResolve(string qualifiedTypeName, out Type type); }
    internal interface IResourceLookup { bool TryGetResource(string key, out object value); }

    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        /// <summary>
        /// Without [CallerFilePath] on the parameter, an omitted path stays the empty string in
        /// this stub, whereas the Xamarin.Forms attribute gets the source path of the calling file
        /// filled in at compile time.
        /// </summary>
        public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
        public string FilePath { get; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { UnformattedMessage = message; }
        public XamlParseException(string message, Exception innerException) : base(message, innerException) { UnformattedMessage = message; }
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(xmlInfo != null && xmlInfo.HasLineInfo() ? $"Position {xmlInfo.LineNumber}:{xmlInfo.LinePosition}. {message}" : message, innerException)
        { UnformattedMessage = message; XmlInfo = xmlInfo; }
        public IXmlLineInfo XmlInfo { get; }
        public string UnformattedMessage { get; }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var xaml = Internals.XamlLoader.XamlFileProvider?.Invoke(callingType) ?? XamlBuilder.FindXaml(callingType);
            if (xaml == null) throw new XamlParseException($"No embeddable resource found for {callingType.FullName}");
            XamlBuilder.Load(view, xaml, callingType);
            return view;
        }

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            XamlBuilder.Load(view, xaml, view.GetType());
            return view;
        }
    }

    [ContentProperty("Key")]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Key == null) throw new XamlParseException("you must specify a key in {StaticResource}", (serviceProvider?.GetService(typeof(IXmlLineInfoProvider)) as IXmlLineInfoProvider)?.XmlLineInfo);
            if (serviceProvider?.GetService(typeof(IResourceLookup)) is IResourceLookup l && l.TryGetResource(Key, out var v)) return v;
            var app = Application.Current;
            if (app != null && app.Resources.TryGetValue(Key, out v)) return v;
            throw new XamlParseException($"StaticResource not found for key {Key}", (serviceProvider?.GetService(typeof(IXmlLineInfoProvider)) as IXmlLineInfoProvider)?.XmlLineInfo);
        }
    }

    [ContentProperty("Key")]
    public sealed class DynamicResourceExtension : IMarkupExtension<DynamicResource>
    {
        public string Key { get; set; }
        public DynamicResource ProvideValue(IServiceProvider serviceProvider) => new DynamicResource(Key ?? throw new InvalidOperationException("DynamicResource markup require a Key"));
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty("Path")]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = Binding.SelfPath;
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public string UpdateSourceEventName { get; set; }
        public object TargetNullValue { get; set; }
        public object FallbackValue { get; set; }
        public BindingBase ProvideValue(IServiceProvider serviceProvider) => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source) { UpdateSourceEventName = UpdateSourceEventName, TargetNullValue = TargetNullValue, FallbackValue = FallbackValue };
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty("Member")]
    public class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var resolver = serviceProvider?.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver ?? throw new ArgumentException("No IXamlTypeResolver in IServiceProvider");
            int dot = Member?.LastIndexOf('.') ?? -1;
            if (dot < 0) throw new XamlParseException("Syntax for x:Static is [Member=][prefix:]typeName.staticMemberName");
            var type = resolver.Resolve(Member.Substring(0, dot), serviceProvider);
            var name = Member.Substring(dot + 1);
            const BindingFlags f = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
            var fi = type.GetField(name, f);
            if (fi != null) return fi.GetValue(null);
            var pi = type.GetProperty(name, f);
            if (pi != null) return pi.GetValue(null);
            throw new XamlParseException($"No static member found for {Member}");
        }
    }

    [ContentProperty("TypeName")]
    public class TypeExtension : IMarkupExtension<Type>
    {
        public string TypeName { get; set; }
        public Type ProvideValue(IServiceProvider serviceProvider) => ((IXamlTypeResolver)serviceProvider.GetService(typeof(IXamlTypeResolver))).Resolve(TypeName, serviceProvider);
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class NullExtension : IMarkupExtension { public object ProvideValue(IServiceProvider serviceProvider) => null; }

    [ContentProperty("Name")]
    public class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider) =>
            (serviceProvider.GetService(typeof(IReferenceProvider)) as IReferenceProvider)?.FindByName(Name) ?? throw new XamlParseException($"Can not find the object referenced by `{Name}`");
    }

    internal sealed class LineInfo : IXmlLineInfo
    {
        public LineInfo(int line, int pos) { LineNumber = line; LinePosition = pos; }
        public int LineNumber { get; }
        public int LinePosition { get; }
        public bool HasLineInfo() => true;
    }

    internal sealed class XamlBuilder
    {
        const string FormsNs = "http://xamarin.com/schemas/2014/forms";
        static readonly string[] XNs = { "http://schemas.microsoft.com/winfx/2009/xaml", "http://schemas.microsoft.com/winfx/2006/xaml" };
        static readonly string[] IgnoredNs = { "http://xamarin.com/schemas/2014/forms/design", "http://schemas.microsoft.com/expression/blend/2008", "http://schemas.openxmlformats.org/markup-compatibility/2006" };
        static readonly Dictionary<Assembly, Dictionary<string, string>> ResourceIndex = new Dictionary<Assembly, Dictionary<string, string>>();
        static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();
        static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type>
        {
            ["String"] = typeof(string), ["Double"] = typeof(double), ["Int32"] = typeof(int), ["Boolean"] = typeof(bool), ["Object"] = typeof(object),
            ["Single"] = typeof(float), ["Int16"] = typeof(short), ["Int64"] = typeof(long), ["Decimal"] = typeof(decimal), ["Byte"] = typeof(byte),
            ["Char"] = typeof(char), ["TimeSpan"] = typeof(TimeSpan), ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri),
            ["Static"] = typeof(StaticExtension), ["Type"] = typeof(TypeExtension), ["Null"] = typeof(NullExtension), ["Reference"] = typeof(ReferenceExtension),
        };

        readonly object _root;
        readonly INameScope _scope;
        readonly List<object> _stack;
        readonly Assembly _local;

        XamlBuilder(object root, INameScope scope, List<object> stack, Assembly local) { _root = root; _scope = scope; _stack = stack; _local = local; }

        static bool IsX(XNamespace ns) => XNs.Contains(ns.NamespaceName);

        public static string FindXaml(Type type)
        {
            var asm = type.Assembly;
            Dictionary<string, string> index;
            lock (ResourceIndex)
            {
                if (!ResourceIndex.TryGetValue(asm, out index))
                {
                    index = new Dictionary<string, string>();
                    foreach (var name in asm.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
                    {
                        try
                        {
                            using var s = asm.GetManifestResourceStream(name);
                            using var r = XmlReader.Create(s);
                            if (r.MoveToContent() != XmlNodeType.Element) continue;
                            var cls = XNs.Select(ns => r.GetAttribute("Class", ns)).FirstOrDefault(c => c != null);
                            if (cls != null && !index.ContainsKey(cls)) index[cls] = name;
                        }
                        catch (XmlException) { }
                    }
                    ResourceIndex[asm] = index;
                }
            }
            if (!index.TryGetValue(type.FullName, out var res)) return null;
            using var stream = asm.GetManifestResourceStream(res);
            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        public static void Load(object view, string xaml, Type callingType)
        {
            XDocument doc;
            try { doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo); }
            catch (XmlException ex) { throw new XamlParseException(ex.Message, new LineInfo(ex.LineNumber, ex.LinePosition), ex); }
            INameScope scope = new NameScope();
            if (view is BindableObject bo)
            {
                scope = NameScope.GetNameScope(bo) ?? scope;
                if (NameScope.GetNameScope(bo) == null) NameScope.SetNameScope(bo, scope);
            }
            new XamlBuilder(view, scope, new List<object>(), callingType?.Assembly ?? view.GetType().Assembly).Apply(view, doc.Root, null);
        }

        static IXmlLineInfo LI(XObject o) => o;

        Type ResolveType(XName name, XElement ctx, string typeArgs = null, bool extension = false)
        {
            var ns = name.NamespaceName;
            var local = name.LocalName;
            Type[] args = null;
            if (!string.IsNullOrEmpty(typeArgs)) args = typeArgs.Split(',').Select(a => ResolveTypeName(a.Trim(), ctx)).ToArray();
            if (IsX(name.Namespace) && args == null)
            {
                if (XTypes.TryGetValue(local, out var xt)) return xt;
                if (XTypes.TryGetValue(local.Replace("Extension", ""), out xt)) return xt;
            }
            var names = extension ? new[] { local + "Extension", local } : new[] { local, local + "Extension" };
            foreach (var n in names)
            {
                var t = FindType(ns, args == null ? n : n + "`" + args.Length);
                if (t != null) return args == null ? t : t.MakeGenericType(args);
            }
            throw new XamlParseException($"Type {local} not found in xmlns {ns}", LI(ctx));
        }

        internal Type ResolveTypeName(string qualified, XElement ctx)
        {
            qualified = qualified.Trim();
            if (qualified.StartsWith("{")) { var v = EvalMarkup(qualified, null, null, ctx); return v as Type ?? throw new XamlParseException($"{qualified} is not a type", LI(ctx)); }
            int c = qualified.IndexOf(':');
            XNamespace ns = c < 0 ? ctx.GetDefaultNamespace() : ctx.GetNamespaceOfPrefix(qualified.Substring(0, c));
            if (ns == null) throw new XamlParseException($"Undeclared xmlns prefix in {qualified}", LI(ctx));
            return ResolveType(ns + (c < 0 ? qualified : qualified.Substring(c + 1)), ctx);
        }

        Type FindType(string ns, string name)
        {
            var key = ns + "|" + name + "|" + _local.FullName;
            lock (TypeCache) if (TypeCache.TryGetValue(key, out var cached)) return cached;
            Type found = null;
            if (ns == FormsNs || ns.Length == 0)
            {
                var asm = typeof(XamlBuilder).Assembly;
                found = asm.GetType("Xamarin.Forms." + name) ?? asm.GetType("Xamarin.Forms.Xaml." + name);
                if (found != null && !found.IsPublic) found = null;
            }
            else if (ns.StartsWith("clr-namespace:") || ns.StartsWith("using:"))
            {
                var parts = ns.Substring(ns.IndexOf(':') + 1).Split(';');
                var clrNs = parts[0].Trim();
                var asmName = parts.Skip(1).Select(p => p.Trim()).FirstOrDefault(p => p.StartsWith("assembly="))?.Substring(9);
                var full = clrNs + "." + name;
                var candidates = new List<Assembly>();
                if (asmName == null) candidates.Add(_local);
                else
                {
                    var a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == asmName);
                    if (a == null) { try { a = Assembly.Load(new AssemblyName(asmName)); } catch (Exception) { } }
                    if (a != null) candidates.Add(a);
                }
                found = candidates.Select(a => a.GetType(full)).FirstOrDefault(t => t != null);
                if (found == null)
                    foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (a.IsDynamic) continue;
                        try { found = a.GetType(full); } catch (Exception) { }
                        if (found != null) break;
                    }
            }
            lock (TypeCache) TypeCache[key] = found;
            return found;
        }

        sealed class Member
        {
            public string Name; public BindableProperty BP; public PropertyInfo PI; public MethodInfo AttachedSetter; public EventInfo Event;
            public Type Type => BP?.ReturnType ?? PI?.PropertyType ?? AttachedSetter?.GetParameters()[1].ParameterType;
            public object Target => (object)BP ?? PI;
        }

        static BindableProperty FindBP(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && f.FieldType == typeof(BindableProperty)) return (BindableProperty)f.GetValue(null);
            }
            return null;
        }

        static Member FindMember(Type t, string name, Type attachedOwner = null)
        {
            var m = new Member { Name = name };
            if (attachedOwner != null)
            {
                m.BP = FindBP(attachedOwner, name);
                m.AttachedSetter = attachedOwner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).FirstOrDefault(x => x.Name == "Set" + name && x.GetParameters().Length == 2);
                return m.BP == null && m.AttachedSetter == null ? null : m;
            }
            m.Event = t.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            m.PI = BindingExpression.FindProperty(t, name);
            m.BP = FindBP(t, name);
            return m.Event == null && m.PI == null && m.BP == null ? null : m;
        }

        object Conv(object value, Type type, MemberInfo mi, XElement ctx)
        {
            if (type == typeof(Type) && value is string s) return ResolveTypeName(s, ctx);
            if (value is DynamicResource || value is BindingBase) return value;
            return XamlConvert.ConvertValue(value, type, mi);
        }

        void SetMember(object obj, Member m, object value, XElement ctx, XObject li)
        {
            try
            {
                if (m.Event != null)
                {
                    var handler = value as string ?? throw new XamlParseException($"Event {m.Name} needs a handler name", LI(li));
                    m.Event.AddEventHandler(obj, MakeHandler(m.Event.EventHandlerType, handler, li));
                    return;
                }
                var bo = obj as BindableObject;
                if (value is DynamicResource dr && m.BP != null && obj is Element e) { e.SetDynamicResource(m.BP, dr.Key); return; }
                if (value is BindingBase bb && m.BP != null && bo != null) { bo.SetBinding(m.BP, bb); return; }
                if (m.BP != null && bo != null && !m.BP.IsReadOnly) { bo.SetValue(m.BP, Conv(value, m.BP.ReturnType, m.PI, ctx)); return; }
                if (m.AttachedSetter != null) { m.AttachedSetter.Invoke(null, new[] { obj, Conv(value, m.Type, m.AttachedSetter, ctx) }); return; }
                if (m.PI != null && m.PI.SetMethod != null && m.PI.SetMethod.IsPublic) { m.PI.SetValue(obj, Conv(value, m.PI.PropertyType, m.PI, ctx)); return; }
                throw new XamlParseException($"Cannot assign property \"{m.Name}\": Property does not exist, or is not assignable, or mismatching type between value and property", LI(li));
            }
            catch (XamlParseException) { throw; }
            catch (Exception ex)
            {
                var inner = ex is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : ex;
                throw new XamlParseException($"Cannot assign property \"{m.Name}\": {inner.Message}", LI(li), inner);
            }
        }

        Delegate MakeHandler(Type delegateType, string name, XObject li)
        {
            for (var t = _root.GetType(); t != null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name))
                {
                    var d = Delegate.CreateDelegate(delegateType, _root, mi, false);
                    if (d != null) return d;
                }
            throw new XamlParseException($"No method {name} with correct signature found on type {_root.GetType()}", LI(li));
        }

        void Apply(object obj, XElement el, HashSet<string> skip)
        {
            _stack.Add(obj);
            try
            {
                var nameAttr = XNs.Select(ns => el.Attribute(XName.Get("Name", ns))).FirstOrDefault(a => a != null);
                if (nameAttr != null)
                {
                    _scope.RegisterName(nameAttr.Value, obj);
                    if (obj is Element ne && string.IsNullOrEmpty(ne.StyleId)) ne.StyleId = nameAttr.Value;
                }
                foreach (var attr in el.Attributes())
                {
                    if (attr.IsNamespaceDeclaration || IsX(attr.Name.Namespace) || IgnoredNs.Contains(attr.Name.NamespaceName)) continue;
                    if (skip != null && skip.Contains(attr.Name.LocalName)) continue;
                    ApplyAttribute(obj, el, attr);
                }
                var type = obj.GetType();
                var cp = type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;
                var content = new List<(object, XElement)>();
                string text = null;
                foreach (var node in el.Nodes())
                {
                    if (node is XText t && !(node is XCData && false)) { if (!string.IsNullOrWhiteSpace(t.Value)) text = t.Value.Trim(); continue; }
                    if (!(node is XElement ce)) continue;
                    if (IgnoredNs.Contains(ce.Name.NamespaceName)) continue;
                    int dot = ce.Name.LocalName.IndexOf('.');
                    if (dot > 0)
                    {
                        var owner = ResolveType(ce.Name.Namespace + ce.Name.LocalName.Substring(0, dot), ce);
                        var prop = ce.Name.LocalName.Substring(dot + 1);
                        var attached = !owner.IsAssignableFrom(type);
                        var m = attached ? FindMember(null, prop, owner) : FindMember(type, prop);
                        if (m == null) throw new XamlParseException($"Cannot set property \"{prop}\" on {type.Name}", LI(ce));
                        var vals = ce.Elements().Where(x => !IgnoredNs.Contains(x.Name.NamespaceName)).Select(x => (CreateValue(x, obj, m.Target), x)).ToList();
                        if (vals.Count == 0 && !string.IsNullOrWhiteSpace(ce.Value)) vals.Add((ce.Value.Trim(), ce));
                        SetValues(obj, m, vals, ce);
                        continue;
                    }
                    var cm = cp == null ? null : FindMember(type, cp);
                    content.Add((CreateValue(ce, obj, cm?.Target), ce));
                }
                if (content.Count == 0 && text != null) content.Add((text, el));
                if (content.Count > 0)
                {
                    if (cp != null) SetValues(obj, FindMember(type, cp) ?? throw new XamlParseException($"Content property {cp} not found on {type.Name}", LI(el)), content, el);
                    else if (IsCollection(type)) foreach (var (v, src) in content) AddTo(obj, v, src);
                    else throw new XamlParseException($"Can not set the content of {el.Name.LocalName} as it doesn't have a ContentPropertyAttribute", LI(el));
                }
                if (obj is NavigableElement nav && !nav.IsSet(NavigableElement.StyleProperty) && TryGetResource(type.FullName, out var st) && st is Style style && style.TargetType == type)
                {
                    nav.ImplicitStyleChecked = true;
                    nav.SetValueCore(NavigableElement.StyleProperty, style, BindableObject.Src.Style);
                }
            }
            finally { _stack.RemoveAt(_stack.Count - 1); }
        }

        void ApplyAttribute(object obj, XElement el, XAttribute attr)
        {
            var name = attr.Name.LocalName;
            Member m;
            int dot = name.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType((attr.Name.Namespace == XNamespace.None ? el.GetDefaultNamespace() : attr.Name.Namespace) + name.Substring(0, dot), el);
                var prop = name.Substring(dot + 1);
                m = owner.IsAssignableFrom(obj.GetType()) ? FindMember(obj.GetType(), prop) : FindMember(null, prop, owner);
            }
            else m = FindMember(obj.GetType(), name);
            if (m == null) throw new XamlParseException($"No property, bindable property, or event found for '{name}', or mismatching type between value and property.", LI(attr));
            object value = m.Event != null ? attr.Value : Eval(attr.Value, obj, m.Target, el, attr);
            SetMember(obj, m, value, el, attr);
        }

        object Eval(string text, object target, object prop, XElement ctx, XObject li)
        {
            if (text.StartsWith("{}")) return text.Substring(2);
            if (text.StartsWith("{")) return EvalMarkup(text, target, prop, ctx, li);
            return text;
        }

        static bool IsCollection(Type t) => t != typeof(string) && (typeof(IList).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t) || t.GetInterfaces().Concat(t.IsInterface ? new[] { t } : new Type[0]).Any(i => i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(ICollection<>) || i.GetGenericTypeDefinition() == typeof(IDictionary<,>))));

        static bool Fits(object v, Type t) => v == null || t.IsInstanceOfType(v) || (v is IPlatformValue pv && t.IsAssignableFrom(pv.ValueType)) || v is DynamicResource || v is BindingBase;

        void SetValues(object obj, Member m, List<(object Value, XElement Src)> vals, XElement ctx)
        {
            var t = m.Type;
            bool settable = (m.BP != null && !m.BP.IsReadOnly && obj is BindableObject) || m.AttachedSetter != null || (m.PI?.SetMethod?.IsPublic ?? false);
            bool coll = t != null && IsCollection(t);
            if (vals.Count == 1 && settable && (!coll || Fits(vals[0].Value, t))) { SetMember(obj, m, vals[0].Value, ctx, vals[0].Src); return; }
            if (coll)
            {
                var target = m.PI != null ? m.PI.GetValue(obj) : m.BP != null && obj is BindableObject bo ? bo.GetValue(m.BP) : null;
                if (target == null)
                {
                    if (!settable || t.IsAbstract || t.IsInterface) throw new XamlParseException($"Property {m.Name} is null and can not be created", LI(ctx));
                    target = Activator.CreateInstance(t);
                    SetMember(obj, m, target, ctx, ctx);
                }
                foreach (var (v, src) in vals) AddTo(target, v, src);
                return;
            }
            if (vals.Count > 1) throw new XamlParseException($"Cannot assign more than one value to {m.Name}", LI(ctx));
            throw new XamlParseException($"Cannot assign property \"{m.Name}\": Property does not exist, or is not assignable, or mismatching type between value and property", LI(ctx));
        }

        void AddTo(object coll, object value, XElement src)
        {
            try
            {
                if (coll is ResourceDictionary rd)
                {
                    var key = XNs.Select(ns => src.Attribute(XName.Get("Key", ns))).FirstOrDefault(a => a != null)?.Value;
                    if (key != null) rd.Add(key, value);
                    else if (value is Style st) rd.Add(st);
                    else if (value is ResourceDictionary md) rd.MergedDictionaries.Add(md);
                    else throw new XamlParseException("Resources in ResourceDictionary require a x:Key attribute", LI(src));
                    return;
                }
                var ci = coll.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>));
                if (ci != null)
                {
                    var et = ci.GetGenericArguments()[0];
                    ci.GetMethod("Add").Invoke(coll, new[] { Conv(value, et, null, src) });
                    return;
                }
                if (coll is IList il) { il.Add(value); return; }
                throw new XamlParseException($"Value of type {coll.GetType().Name} is not a collection", LI(src));
            }
            catch (XamlParseException) { throw; }
            catch (Exception ex)
            {
                var inner = ex is TargetInvocationException tie && tie.InnerException != null ? tie.InnerException : ex;
                throw new XamlParseException($"Cannot add {value} to {coll.GetType().Name}: {inner.Message}", LI(src), inner);
            }
        }

        object CreateValue(XElement ce, object parent, object parentProp)
        {
            var typeArgs = XNs.Select(ns => ce.Attribute(XName.Get("TypeArguments", ns))).FirstOrDefault(a => a != null)?.Value;
            var type = ResolveType(ce.Name, ce, typeArgs);
            if (IsX(ce.Name.Namespace) && (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(TimeSpan) || type == typeof(DateTime) || type == typeof(Uri)))
                return type == typeof(string) ? ce.Value : XamlConvert.FromString(ce.Value, type);
            if (type == typeof(DataTemplate)) return CreateTemplate(ce);
            if (type == typeof(Setter)) return CreateSetter(ce);
            if (!ce.HasElements && !string.IsNullOrWhiteSpace(ce.Value) && !ce.Attributes().Any(a => !a.IsNamespaceDeclaration && !IsX(a.Name.Namespace))
                && type.GetCustomAttribute<ContentPropertyAttribute>(true) == null && !IsCollection(type))
                return Conv(ce.Value.Trim(), type, type, ce);
            object obj;
            HashSet<string> skip = null;
            if (type == typeof(Style))
            {
                var tt = ce.Attribute("TargetType")?.Value ?? throw new XamlParseException("Style requires a TargetType", LI(ce));
                obj = new Style(ResolveTypeName(tt, ce));
                skip = new HashSet<string> { "TargetType" };
            }
            else
            {
                try { obj = Activator.CreateInstance(type); }
                catch (Exception ex) { throw new XamlParseException($"Can not create an instance of {type.FullName}: {(ex as TargetInvocationException)?.InnerException?.Message ?? ex.Message}", LI(ce), ex); }
            }
            Apply(obj, ce, skip);
            if (obj is IMarkupExtension me) return me.ProvideValue(new ServiceProvider(this, parent, parentProp, ce));
            return obj;
        }

        DataTemplate CreateTemplate(XElement ce)
        {
            var dt = new DataTemplate();
            var content = ce.Elements().FirstOrDefault(x => !x.Name.LocalName.Contains('.') && !IgnoredNs.Contains(x.Name.NamespaceName));
            if (content == null) return dt;
            var snapshot = _stack.ToList();
            var root = _root;
            var local = _local;
            dt.LoadTemplate = () =>
            {
                var scope = new NameScope();
                var b = new XamlBuilder(root, scope, snapshot.ToList(), local);
                var o = b.CreateValue(content, null, null);
                if (o is BindableObject bo) NameScope.SetNameScope(bo, scope);
                return o;
            };
            return dt;
        }

        Setter CreateSetter(XElement ce)
        {
            var setter = new Setter();
            var target = _stack.OfType<Style>().LastOrDefault()?.TargetType;
            var propText = ce.Attribute("Property")?.Value ?? throw new XamlParseException("Setter requires a Property", LI(ce));
            BindableProperty bp;
            int dot = propText.IndexOf('.');
            if (dot > 0) bp = FindBP(ResolveTypeName(propText.Substring(0, dot), ce), propText.Substring(dot + 1));
            else bp = target == null ? null : FindBP(target, propText);
            if (bp == null) throw new XamlParseException($"No property, bindable property, or event found for '{propText}'", LI(ce));
            setter.Property = bp;
            setter.TargetName = ce.Attribute("TargetName")?.Value;
            _stack.Add(setter);
            try
            {
                object value = null; bool has = false;
                var va = ce.Attribute("Value");
                if (va != null) { value = Eval(va.Value, setter, bp, ce, va); has = true; }
                foreach (var child in ce.Elements())
                {
                    var inner = child.Name.LocalName == "Setter.Value" ? child.Elements().FirstOrDefault() : child;
                    if (inner == null) { value = child.Value.Trim(); has = true; continue; }
                    value = CreateValue(inner, setter, bp); has = true;
                }
                if (!has && !string.IsNullOrWhiteSpace(ce.Value)) { value = ce.Value.Trim(); has = true; }
                setter.Value = value is DynamicResource || value is BindingBase ? value : Conv(value, bp.ReturnType, null, ce);
            }
            catch (XamlParseException) { throw; }
            catch (Exception ex) { throw new XamlParseException($"Cannot convert Setter value for {propText}: {ex.Message}", LI(ce), ex); }
            finally { _stack.RemoveAt(_stack.Count - 1); }
            return setter;
        }

        bool TryGetResource(string key, out object value)
        {
            for (int i = _stack.Count - 1; i >= 0; i--)
            {
                var rd = _stack[i] is ResourceDictionary d ? d : (_stack[i] as Element)?.OwnResources;
                if (rd != null && rd.TryGetValue(key, out value)) return true;
            }
            if (_root is Element re && re.TryFindResource(key, out value)) return true;
            var app = Application.Current;
            if (app?.OwnResources != null && app.OwnResources.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        object EvalMarkup(string text, object target, object prop, XElement ctx, XObject li = null)
        {
            int i = 0;
            try { return ParseExt(text, ref i, target, prop, ctx, li ?? ctx); }
            catch (XamlParseException) { throw; }
            catch (Exception ex) { throw new XamlParseException($"Error in markup \"{text}\": {(ex as TargetInvocationException)?.InnerException?.Message ?? ex.Message}", LI(li ?? ctx), ex); }
        }

        static void SkipWs(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        object ParseExt(string s, ref int i, object target, object prop, XElement ctx, XObject li)
        {
            i++;
            SkipWs(s, ref i);
            int start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && s[i] != '}' && s[i] != ',') i++;
            var name = s.Substring(start, i - start);
            int c = name.IndexOf(':');
            XNamespace ns = c < 0 ? ctx.GetDefaultNamespace() : ctx.GetNamespaceOfPrefix(name.Substring(0, c)) ?? throw new XamlParseException($"Undeclared xmlns prefix in {name}", LI(li));
            var type = ResolveType(ns + (c < 0 ? name : name.Substring(c + 1)), ctx, null, true);
            var ext = Activator.CreateInstance(type);
            var positional = new List<object>();
            var named = new List<(string, object)>();
            while (true)
            {
                SkipWs(s, ref i);
                if (i >= s.Length) throw new XamlParseException($"Unterminated markup extension \"{s}\"", LI(li));
                if (s[i] == '}') { i++; break; }
                if (s[i] == ',') { i++; continue; }
                string key = null;
                if (s[i] != '{' && s[i] != '\'' && s[i] != '"')
                {
                    int st = i;
                    while (i < s.Length && s[i] != '=' && s[i] != ',' && s[i] != '}') i++;
                    var tok = s.Substring(st, i - st).Trim();
                    if (i < s.Length && s[i] == '=') { key = tok; i++; SkipWs(s, ref i); }
                    else { positional.Add(tok); continue; }
                }
                var val = ReadValue(s, ref i, ext, key, ctx, li);
                if (key == null) positional.Add(val); else named.Add((key, val));
            }
            var t = ext.GetType();
            if (positional.Count > 0)
            {
                var cp = t.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name ?? throw new XamlParseException($"Markup extension {t.Name} does not accept positional arguments", LI(li));
                named.Insert(0, (cp, positional[0]));
            }
            foreach (var (k, v) in named)
            {
                var m = FindMember(t, k) ?? throw new XamlParseException($"No property {k} on markup extension {t.Name}", LI(li));
                SetMember(ext, m, v is string sv && m.Type != typeof(object) ? Conv(sv, m.Type, m.PI, ctx) : v, ctx, li);
            }
            if (ext is IMarkupExtension me) return me.ProvideValue(new ServiceProvider(this, target, prop, ctx, li));
            return ext;
        }

        object ReadValue(string s, ref int i, object ext, string key, XElement ctx, XObject li)
        {
            if (s[i] == '\'' || s[i] == '"')
            {
                char q = s[i++];
                var sb = new System.Text.StringBuilder();
                while (i < s.Length && s[i] != q) { if (s[i] == '\\' && i + 1 < s.Length) i++; sb.Append(s[i++]); }
                i++;
                return sb.ToString();
            }
            if (s[i] == '{')
            {
                int j = i + 1;
                SkipWs(s, ref j);
                if (j < s.Length && (s[j] == '}' || char.IsDigit(s[j])))
                {
                    int depth = 0, st = i;
                    for (; i < s.Length; i++) { if (s[i] == '{') depth++; else if (s[i] == '}' && --depth == 0) { i++; break; } }
                    int st2 = i;
                    while (i < s.Length && s[i] != ',' && s[i] != '}') i++;
                    var lit = s.Substring(st, st2 - st) + s.Substring(st2, i - st2);
                    return lit.StartsWith("{}") ? lit.Substring(2) : lit.TrimEnd();
                }
                return ParseExt(s, ref i, ext, key, ctx, li);
            }
            int start = i;
            while (i < s.Length && s[i] != ',' && s[i] != '}') i++;
            return s.Substring(start, i - start).Trim();
        }

        sealed class ServiceProvider : IServiceProvider, IProvideValueTarget, IXamlTypeResolver, IRootObjectProvider, IReferenceProvider, IXmlLineInfoProvider, IResourceLookup
        {
            readonly XamlBuilder _b; readonly XElement _ctx; readonly XObject _li;
            public ServiceProvider(XamlBuilder b, object target, object prop, XElement ctx, XObject li = null) { _b = b; TargetObject = target; TargetProperty = prop; _ctx = ctx; _li = li ?? ctx; }
            public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
            public object TargetObject { get; }
            public object TargetProperty { get; }
            public object RootObject => _b._root;
            public IXmlLineInfo XmlLineInfo => _li;
            public Type Resolve(string qualifiedTypeName, IServiceProvider serviceProvider = null) => _b.ResolveTypeName(qualifiedTypeName, _ctx);
            public bool TryResolve(string qualifiedTypeName, out Type type)
            {
                try { type = Resolve(qualifiedTypeName); return true; } catch (XamlParseException) { type = null; return false; }
            }
            public object FindByName(string name) => _b._scope.FindByName(name) ?? (_b._root as Element)?.GetNameScope()?.FindByName(name);
            public bool TryGetResource(string key, out object value) => _b.TryGetResource(key, out value);
        }
    }
}

namespace Xamarin.Forms.Xaml.Internals
{
    public static class XamlLoader
    {
        public static Func<Type, string> XamlFileProvider { get; set; }
    }
}

namespace Xamarin.Forms
{
    using Xamarin.Forms.Xaml;

    internal static class TargetTypeOf
    {
        public static Type Get(IServiceProvider sp, out object def)
        {
            def = null;
            var p = (sp?.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget)?.TargetProperty;
            if (p is BindableProperty bp) { def = bp.DefaultValue; return bp.ReturnType; }
            if (p is PropertyInfo pi) { def = pi.PropertyType.IsValueType ? Activator.CreateInstance(pi.PropertyType) : null; return pi.PropertyType; }
            return null;
        }

        public static object Convert(object v, IServiceProvider sp, IValueConverter conv, object param)
        {
            var t = Get(sp, out var def);
            if (conv != null) v = conv.Convert(v, t ?? typeof(object), param, CultureInfo.CurrentUICulture);
            if (v == null) return def;
            return t == null ? v : XamlConvert.ConvertValue(v, t);
        }
    }

    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }
        public object UWP { get; set; }
        public object macOS { get; set; }
        public object Tizen { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Only Android and iOS are matched here. On UWP, macOS, Tizen and any other platform
            // this stub returns Default, and the UWP, macOS and Tizen values are never read.
            // Xamarin.Forms instead picks the value set for each of those platforms.
            object v = Device.RuntimePlatform == Device.Android ? Android ?? Default : Device.RuntimePlatform == Device.iOS ? iOS ?? Default : Default;
            return TargetTypeOf.Convert(v, serviceProvider, Converter, ConverterParameter);
        }
    }

    public sealed class OnIdiomExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Phone { get; set; }
        public object Tablet { get; set; }
        public object Desktop { get; set; }
        public object TV { get; set; }
        public object Watch { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Any idiom other than Phone, Tablet, Desktop or TV, including
            // TargetIdiom.Unsupported, takes the Watch value in this stub, falling back to Default
            // only when Watch is null. Xamarin.Forms uses Default for an idiom it does not match.
            object v = Device.Idiom == TargetIdiom.Phone ? Phone : Device.Idiom == TargetIdiom.Tablet ? Tablet : Device.Idiom == TargetIdiom.Desktop ? Desktop : Device.Idiom == TargetIdiom.TV ? TV : Watch;
            return TargetTypeOf.Convert(v ?? Default, serviceProvider, Converter, ConverterParameter);
        }
    }

    public class ConstraintExpression : IMarkupExtension<Constraint>
    {
        public double Constant { get; set; }
        public string ElementName { get; set; }
        /// <summary>
        /// Factor starts at zero here, so a relative constraint written without an explicit Factor
        /// reduces to just Constant. In Xamarin.Forms the constructor sets Factor to 1.
        /// </summary>
        public double Factor { get; set; }
        public string Property { get; set; }
        public ConstraintType Type { get; set; }
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
        public Constraint ProvideValue(IServiceProvider serviceProvider)
        {
            double factor = Factor, constant = Constant;
            string prop = Property;
            switch (Type)
            {
                case ConstraintType.Constant: return Constraint.Constant(constant);
                case ConstraintType.RelativeToParent:
                    return Constraint.RelativeToParent(p => Read(p, prop) * factor + constant);
                default:
                    var view = (serviceProvider?.GetService(typeof(IReferenceProvider)) as IReferenceProvider)?.FindByName(ElementName) as View
                        ?? throw new XamlParseException($"Can not find view named {ElementName}");
                    return Constraint.RelativeToView(view, (p, v) => Read(v, prop) * factor + constant);
            }
        }

        static double Read(object o, string prop)
        {
            // An empty or null Property reads as 0 in this stub, so the constraint still yields
            // Constant. Xamarin.Forms returns a null constraint when Property is not set.
            if (string.IsNullOrEmpty(prop)) return 0;
            var pi = o.GetType().GetProperty(prop);
            return pi == null ? 0 : System.Convert.ToDouble(pi.GetValue(o), CultureInfo.InvariantCulture);
        }
    }
}
