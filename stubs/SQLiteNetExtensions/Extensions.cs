// Stand-in for the SQLiteNetExtensions (+ Async) calls of the repository: TextBlob properties go through their
// JSON text column, ManyToMany lists through their join rows; the rows themselves through sqlite-net.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;

namespace SQLiteNetExtensions.Extensions
{
    public static class WriteOperations
    {
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            conn.InsertOrReplaceAllWithChildren(new[] { element }, recursive);
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection conn, IEnumerable elements, bool recursive = false)
        {
            var done = new HashSet<object>(ReferenceEqualityComparer.Instance);
            conn.RunInTransaction(() =>
            {
                foreach (var element in elements)
                {
                    Relations.Write(conn, element, recursive, done);
                }
            });
        }

        /// <summary>
        /// Deletes the rows and their join rows; recursive also deletes related rows whose relation cascades deletes.
        /// </summary>
        public static void DeleteAll(this SQLiteConnection conn, IEnumerable objects, bool recursive = false)
        {
            var rows = objects.Cast<object>().ToList();
            var done = new HashSet<string>();
            conn.RunInTransaction(() =>
            {
                foreach (var row in rows)
                {
                    Relations.Delete(conn, row, recursive, done);
                }
            });
        }
    }

    public static class ReadOperations
    {
        public static T GetWithChildren<T>(this SQLiteConnection conn, object pk, bool recursive = false) where T : new()
        {
            return (T)Relations.Read(conn, conn.Get<T>(pk), recursive, new Dictionary<string, object>(), true);
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var cache = new Dictionary<string, object>();
            var rows = (filter == null ? conn.Table<T>() : conn.Table<T>().Where(filter)).ToList();
            return rows.Select(row => (T)Relations.Read(conn, row, recursive, cache, true)).ToList();
        }
    }

    /// <summary>
    /// Only TextBlob and ManyToMany properties are handled here; SQLiteNetExtensions also reads and
    /// writes OneToOne, OneToMany and ManyToOne relations.
    /// </summary>
    internal static class Relations
    {
        static IEnumerable<(PropertyInfo Property, ManyToManyAttribute Attribute)> ManyToMany(Type type)
        {
            return type.GetProperties()
                .Select(p => (p, p.GetCustomAttribute<ManyToManyAttribute>()))
                .Where(x => x.Item2 != null);
        }

        /// <summary>
        /// The join table and its columns pointing at the owner and at the related row (each marked [ForeignKey]).
        /// </summary>
        static (TableMapping Join, TableMapping.Column Own, TableMapping.Column Other, TableMapping Related) Link(SQLiteConnection conn, Type owner, PropertyInfo property, ManyToManyAttribute attribute)
        {
            var related = property.PropertyType.GetGenericArguments()[0];
            // Creates the join and related tables when they are missing, which SQLiteNetExtensions
            // does not do.
            conn.CreateTable(attribute.IntermediateType);
            conn.CreateTable(related);
            var join = conn.GetMapping(attribute.IntermediateType);
            TableMapping.Column Key(Type type) => join.Columns.First(c =>
                attribute.IntermediateType.GetProperty(c.PropertyName).GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == type);
            return (join, Key(owner), Key(related), conn.GetMapping(related));
        }

        static List<object> Related(SQLiteConnection conn, (TableMapping Join, TableMapping.Column Own, TableMapping.Column Other, TableMapping Related) link, object pk)
        {
            return conn.Query(link.Related,
                $"select r.* from \"{link.Related.TableName}\" r join \"{link.Join.TableName}\" j on j.\"{link.Other.Name}\" = r.\"{link.Related.PK.Name}\" where j.\"{link.Own.Name}\" = ?",
                pk);
        }

        public static void Write(SQLiteConnection conn, object element, bool recursive, HashSet<object> done)
        {
            if (element == null || !done.Add(element))
            {
                return;
            }

            var type = element.GetType();
            foreach (var property in type.GetProperties())
            {
                var blob = property.GetCustomAttribute<TextBlobAttribute>();
                if (blob != null)
                {
                    var value = property.GetValue(element);
                    type.GetProperty(blob.TextProperty).SetValue(element, value == null ? null : JsonConvert.SerializeObject(value));
                }
            }

            conn.InsertOrReplace(element);
            var pk = conn.GetMapping(type).PK?.GetValue(element);
            foreach (var (property, attribute) in ManyToMany(type))
            {
                // A list that was never set (null) leaves the stored links as they are.
                if (!(property.GetValue(element) is IEnumerable children))
                {
                    continue;
                }

                var link = Link(conn, type, property, attribute);
                conn.Execute($"delete from \"{link.Join.TableName}\" where \"{link.Own.Name}\" = ?", pk);
                foreach (var child in children)
                {
                    if (recursive && attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert))
                    {
                        Write(conn, child, true, done);
                    }

                    var row = Activator.CreateInstance(attribute.IntermediateType);
                    link.Own.SetValue(row, pk);
                    link.Other.SetValue(row, link.Related.PK.GetValue(child));
                    conn.Insert(row);
                }
            }
        }

        /// <summary>
        /// Fills the TextBlob properties and, with children, the ManyToMany lists; their rows get their own lists
        /// only when recursive and the relation cascades reads. Rows already read are shared (no endless cycles).
        /// </summary>
        public static object Read(SQLiteConnection conn, object element, bool recursive, Dictionary<string, object> cache, bool children)
        {
            var type = element.GetType();
            var pk = conn.GetMapping(type).PK?.GetValue(element);
            cache[type.FullName + ":" + pk] = element;
            foreach (var property in type.GetProperties())
            {
                var blob = property.GetCustomAttribute<TextBlobAttribute>();
                if (blob != null)
                {
                    var text = (string)type.GetProperty(blob.TextProperty).GetValue(element);
                    property.SetValue(element, text == null ? null : JsonConvert.DeserializeObject(text, property.PropertyType));
                }
            }

            foreach (var (property, attribute) in children ? ManyToMany(type) : Enumerable.Empty<(PropertyInfo, ManyToManyAttribute)>())
            {
                var link = Link(conn, type, property, attribute);
                var deeper = recursive && attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeRead);
                var list = (IList)Activator.CreateInstance(property.PropertyType);
                foreach (var row in Related(conn, link, pk))
                {
                    list.Add(cache.TryGetValue(link.Related.MappedType.FullName + ":" + link.Related.PK.GetValue(row), out var seen)
                        ? seen
                        : Read(conn, row, recursive, cache, deeper));
                }

                property.SetValue(element, list);
            }

            return element;
        }

        public static void Delete(SQLiteConnection conn, object element, bool recursive, HashSet<string> done)
        {
            var type = element.GetType();
            var pk = conn.GetMapping(type).PK.GetValue(element);
            if (!done.Add(type.FullName + ":" + pk))
            {
                return;
            }

            foreach (var (property, attribute) in ManyToMany(type))
            {
                var link = Link(conn, type, property, attribute);
                if (recursive && attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeDelete))
                {
                    foreach (var row in Related(conn, link, pk))
                    {
                        Delete(conn, row, true, done);
                    }
                }

                conn.Execute($"delete from \"{link.Join.TableName}\" where \"{link.Own.Name}\" = ?", pk);
            }

            conn.Delete(element);
        }
    }
}

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class AsyncExtensions
    {
        public static Task InsertOrReplaceWithChildrenAsync(this SQLiteAsyncConnection conn, object element, bool recursive = false)
        {
            return conn.RunInTransactionAsync(c => c.InsertOrReplaceWithChildren(element, recursive));
        }

        public static Task InsertOrReplaceAllWithChildrenAsync(this SQLiteAsyncConnection conn, IEnumerable elements, bool recursive = false)
        {
            return conn.RunInTransactionAsync(c => c.InsertOrReplaceAllWithChildren(elements, recursive));
        }

        public static async Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection conn, object pk, bool recursive = false) where T : new()
        {
            var result = default(T);
            await conn.RunInTransactionAsync(c => result = c.GetWithChildren<T>(pk, recursive));
            return result;
        }

        public static async Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection conn, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            List<T> result = null;
            await conn.RunInTransactionAsync(c => result = c.GetAllWithChildren(filter, recursive));
            return result;
        }
    }
}
