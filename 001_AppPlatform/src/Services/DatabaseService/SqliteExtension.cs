/*
 * Extension helpers on SQLite-net connections. Most of them wrap one library call in a single
 * static lock, which serializes those calls across every connection in the process. TryGet and the
 * async TableIsExist take no lock. Each table-existence check returns false on any exception
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;

namespace App.Platform.Services.DatabaseService
{
    public static class SqliteExtension
    {
        /// <summary>
        /// One lock object shared by every helper and every connection, not one lock per database.
        /// </summary>
        static readonly object Locker = new object();

        public static T TryGet<T>(this SQLiteConnection db, Expression<Func<T, bool>> predicate)
          where T : new()
        {
            return db.Find<T>(predicate);
        }

        /// <summary>
        /// With a predicate, Where receives a compiled delegate rather than an expression. The
        /// whole table is therefore read and then filtered in memory, not translated into SQL.
        /// </summary>
        public static List<T> TryTable<T>(this SQLiteConnection db, Expression<Func<T, bool>> predicate = null) where T : new()
        {
            lock (Locker)
            {
                if (predicate == null)
                    return db.Table<T>().ToList();
                else
                    return db.Table<T>().Where(predicate.Compile()).ToList();
            }
        }

        public static int TryDeleteAll<T>(this SQLiteConnection db)
        {
            lock (Locker)
            {
                return db.DeleteAll<T>();
            }
        }

        public static int TryDelete(this SQLiteConnection db, object entity)
        {
            lock (Locker)
            {
                return db.Delete(entity);
            }
        }

        /// <summary>
        /// Deletes the row of T whose primary key equals id and returns the number of rows removed.
        /// </summary>
        public static int TryDelete<T>(this SQLiteConnection db, int id)
        {
            lock (Locker)
            {
                return db.Delete<T>(id);
            }
        }

        public static int TryInsertAll<T>(this SQLiteConnection db, IEnumerable<T> entities, string extra)
        {
            lock (Locker)
            {
                return db.InsertAll(entities, extra);
            }
        }

        public static int TryInsertOrReplace<T>(this SQLiteConnection db, T entity)
        {
            lock (Locker)
            {
                return db.InsertOrReplace(entity);
            }
        }

        /// <summary>
        /// Takes the table name directly. Any exception, such as a closed connection, yields false.
        /// </summary>
        public static async Task<bool> TableIsExist(this SQLiteAsyncConnection connection, string tableName)
        {
            try
            {
                return (await connection.GetTableInfoAsync(tableName)).Count > 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the table name as Repository.IsExist does: the [Table] attribute's Name if
        /// present, otherwise the type name. The lookup runs under the shared lock.
        /// </summary>
        public static bool TableIsExist(this SQLiteConnectionWithLock connection, Type tableType)
        {
            lock (Locker)
            {
                try
                {
                    var attributes = tableType.GetTypeInfo().GetCustomAttribute<TableAttribute>();
                    if (attributes != null)
                    {
                        return connection.GetTableInfo(attributes.Name).Count > 0;
                    }
                    else
                    {
                        return connection.GetTableInfo(tableType.Name).Count > 0;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
