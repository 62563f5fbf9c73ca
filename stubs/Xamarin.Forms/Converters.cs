// Stand-in for Xamarin.Forms (Xamarin.Forms.Core): string and value conversion used by bindings and the XAML loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    internal static class XamlConvert
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static object ConvertValue(object value, Type target, MemberInfo member = null)
        {
            if (value is IPlatformValue pv) value = pv.GetValue();
            if (value == null) return null;
            if (target == typeof(object) || target.IsInstanceOfType(value)) return value;
            var under = Nullable.GetUnderlyingType(target);
            if (under != null) target = under;
            if (target.IsInstanceOfType(value)) return value;
            if (value is string s) return FromString(s, target, member);
            var op = FindOperator(target, value.GetType(), target) ?? FindOperator(value.GetType(), value.GetType(), target);
            if (op != null) return op.Invoke(null, new[] { value });
            foreach (var m in target.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == "op_Implicit" && m.ReturnType == target))
            {
                var p = m.GetParameters()[0].ParameterType;
                if (p.IsPrimitive && value is IConvertible) return m.Invoke(null, new[] { Convert.ChangeType(value, p, Inv) });
            }
            if (target == typeof(string)) return value is IFormattable f ? f.ToString(null, Inv) : value.ToString();
            if (target.IsEnum && value is IConvertible) return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), Inv));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target)) return Convert.ChangeType(value, target, Inv);
            throw new InvalidCastException($"Cannot convert \"{value}\" ({value.GetType().Name}) into {target.Name}");
        }

        static MethodInfo FindOperator(Type on, Type from, Type to) =>
            on.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

        static double[] Numbers(string s, Type t)
        {
            var parts = s.Split(',');
            var r = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i].Trim(), NumberStyles.Number, Inv, out r[i])) throw new InvalidOperationException($"Cannot convert \"{s}\" into {t}");
            return r;
        }

        public static object FromString(string s, Type target, MemberInfo member = null)
        {
            var conv = FindTypeConverter(member) ?? FindTypeConverter(target);
            if (conv != null) return conv(s);
            var t = s.Trim();
            if (target == typeof(string) || target == typeof(object)) return s;
            if (target.IsEnum)
            {
                if (target.GetCustomAttribute<FlagsAttribute>() != null) t = t.Replace('|', ',');
                return Enum.Parse(target, t, true);
            }
            if (target == typeof(bool)) return bool.Parse(t);
            if (target == typeof(double) || target == typeof(float) || target == typeof(decimal))
            {
                if (!double.TryParse(t, NumberStyles.Float, Inv, out var d))
                {
                    // Any double, float or decimal member given a NamedSize name such as Large
                    // gets Device.GetNamedSize here, sized as for a Label when no member is given.
                    // In Xamarin.Forms a named size is understood only where a font size converter
                    // applies, such as FontSize, and other double attributes throw.
                    if (Enum.TryParse<NamedSize>(t, true, out var ns)) d = Device.GetNamedSize(ns, member?.DeclaringType ?? typeof(Label));
                    else throw new FormatException($"Cannot convert \"{s}\" into {target.Name}");
                }
                return Convert.ChangeType(d, target, Inv);
            }
            if (target.IsPrimitive) return Convert.ChangeType(t, target, Inv);
            if (target == typeof(Color)) return ParseColor(t);
            if (target == typeof(Thickness))
            {
                var n = Numbers(t, target);
                switch (n.Length)
                {
                    case 1: return new Thickness(n[0]);
                    case 2: return new Thickness(n[0], n[1]);
                    case 4: return new Thickness(n[0], n[1], n[2], n[3]);
                }
                throw new InvalidOperationException($"Cannot convert \"{s}\" into Thickness");
            }
            if (target == typeof(GridLength))
            {
                if (t.Equals("auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
                if (t == "*") return GridLength.Star;
                if (t.EndsWith("*")) return new GridLength(double.Parse(t.Substring(0, t.Length - 1), NumberStyles.Float, Inv), GridUnitType.Star);
                return new GridLength(double.Parse(t, NumberStyles.Float, Inv));
            }
            if (target == typeof(LayoutOptions) || target == typeof(Keyboard) || target == typeof(Easing))
            {
                var name = t.StartsWith("LayoutOptions.") || t.StartsWith("Keyboard.") || t.StartsWith("Easing.") ? t.Substring(t.IndexOf('.') + 1) : t;
                var f = target.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (f != null) return f.GetValue(null);
                var p = target.GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                if (p != null) return p.GetValue(null);
                throw new InvalidOperationException($"Cannot convert \"{s}\" into {target.Name}");
            }
            if (target == typeof(Rectangle)) { var n = Numbers(t, target); if (n.Length == 4) return new Rectangle(n[0], n[1], n[2], n[3]); throw new InvalidOperationException($"Cannot convert \"{s}\" into Rectangle"); }
            if (target == typeof(Point)) { var n = Numbers(t, target); if (n.Length == 2) return new Point(n[0], n[1]); throw new InvalidOperationException($"Cannot convert \"{s}\" into Point"); }
            if (target == typeof(Size)) { var n = Numbers(t, target); if (n.Length == 2) return new Size(n[0], n[1]); throw new InvalidOperationException($"Cannot convert \"{s}\" into Size"); }
            if (target == typeof(Uri)) return new Uri(t, UriKind.RelativeOrAbsolute);
            if (target == typeof(TimeSpan)) return TimeSpan.Parse(t, Inv);
            if (target == typeof(DateTime)) return DateTime.Parse(t, Inv);
            if (target == typeof(Constraint)) return Constraint.Constant(double.Parse(t, NumberStyles.Float, Inv));
            if (target == typeof(ImageSource)) return (ImageSource)s;
            if (target == typeof(FileImageSource)) return (FileImageSource)s;
            if (target.IsAssignableFrom(typeof(List<string>))) return t.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            var op = FindOperator(target, typeof(string), target);
            if (op != null) return op.Invoke(null, new object[] { s });
            var parse = target.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string), typeof(IFormatProvider) }, null);
            if (parse != null) return parse.Invoke(null, new object[] { t, Inv });
            parse = target.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
            if (parse != null) return parse.Invoke(null, new object[] { t });
            var ctor = target.GetConstructor(new[] { typeof(string) });
            if (ctor != null) return ctor.Invoke(new object[] { s });
            throw new InvalidOperationException($"Cannot convert \"{s}\" into {target.FullName}");
        }

        public static Color ParseColor(string t)
        {
            if (t.StartsWith("#"))
            {
                var c = Color.FromHex(t);
                if (c.IsDefault) throw new InvalidOperationException($"Cannot convert \"{t}\" into Color");
                return c;
            }
            var name = t.StartsWith("Color.") ? t.Substring(6) : t;
            if (name.Equals("Default", StringComparison.OrdinalIgnoreCase)) return Color.Default;
            if (name.Equals("Accent", StringComparison.OrdinalIgnoreCase)) return Color.Accent;
            var f = typeof(Color).GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null && f.FieldType == typeof(Color)) return (Color)f.GetValue(null);
            throw new InvalidOperationException($"Cannot convert \"{t}\" into Color");
        }

        static Func<string, object> FindTypeConverter(MemberInfo m)
        {
            if (m == null) return null;
            string typeName = m.GetCustomAttribute<TypeConverterAttribute>()?.ConverterTypeName;
            if (typeName == null && !(m is Type t && (t.Assembly == typeof(XamlConvert).Assembly || t.Assembly == typeof(object).Assembly)))
                typeName = m.GetCustomAttribute<System.ComponentModel.TypeConverterAttribute>()?.ConverterTypeName;
            if (typeName == null) return null;
            var ct = Type.GetType(typeName);
            if (ct == null) return null;
            var inst = Activator.CreateInstance(ct);
            if (inst is TypeConverter xf) return s => xf.ConvertFromInvariantString(s);
            if (inst is System.ComponentModel.TypeConverter sc) return s => sc.ConvertFromInvariantString(s);
            return null;
        }
    }
}
