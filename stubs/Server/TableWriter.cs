// Stand-in for the company's SoldaVel server: SQLite tables from entity classes, scalar columns only (lists and nested objects are left out, as the app's sqlite-net reads them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;

namespace SoldaVel.Server
{
    public static class TableWriter
    {
        public static bool IsScalar(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(byte[]);
        }

        public static List<PropertyInfo> Columns(Type t)
        {
            return t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<IgnoreAttribute>() == null && IsScalar(p.PropertyType))
                .GroupBy(p => p.Name).Select(g => g.OrderBy(p => Depth(t, p.DeclaringType)).First()).ToList();
        }

        static int Depth(Type t, Type declaring)
        {
            int n = 0;
            for (; t != null && t != declaring; t = t.BaseType) n++;
            return n;
        }

        public static void Create(SQLiteConnection db, Type t)
        {
            if (t.GetProperties(BindingFlags.Public | BindingFlags.Instance).All(p => IsScalar(p.PropertyType) || p.GetCustomAttribute<IgnoreAttribute>() != null))
            {
                db.CreateTable(t);
                return;
            }
            var cols = Columns(t).Select(p => "\"" + p.Name + "\" " + SqlType(p.PropertyType));
            db.Execute("CREATE TABLE IF NOT EXISTS \"" + db.GetMapping(t).TableName + "\" (" + string.Join(", ", cols) + ")");
        }

        static string SqlType(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string)) return "varchar";
            if (t == typeof(byte[])) return "blob";
            if (t == typeof(DateTime)) return "bigint";
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) return "float";
            return "integer";
        }

        public static int Insert(SQLiteConnection db, Type t, IEnumerable rows)
        {
            var cols = Columns(t).Where(p => p.GetCustomAttribute<AutoIncrementAttribute>() == null).ToList();
            string sql = "INSERT INTO \"" + db.GetMapping(t).TableName + "\" (" + string.Join(", ", cols.Select(c => "\"" + c.Name + "\"")) + ") VALUES ("
                + string.Join(", ", cols.Select(c => "?")) + ")";
            int n = 0;
            foreach (var row in rows)
                n += db.Execute(sql, cols.Select(c => c.GetValue(row) ?? (c.PropertyType == typeof(string) ? "" : null)).ToArray());
            return n;
        }

        public static void Index(SQLiteConnection db, Type t, params string[] columns)
        {
            foreach (var c in columns) db.CreateIndex(db.GetMapping(t).TableName, c.Split('+'), false);
        }
    }
}
