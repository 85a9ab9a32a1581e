/*
 * Generic data access over the shared SQLite storage. Each save and get method asks the storage
 * for a connection, which creates T's table on first use, and runs the call inside the storage's
 * retry policy. On failure the method logs the error and returns default(T), an empty list or
 * nothing, instead of throwing, so callers cannot tell a failure from an empty result. IsExist,
 * GetSpecificProperties and ClearTables use the synchronous connection directly, without the retry
 * policy.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLiteNetExtensions.Extensions;
using SQLiteNetExtensionsAsync.Extensions;
using App.Platform.Ioc;
using App.Platform.Providers;

namespace App.Platform.Services.DatabaseService
{
    [Provides(typeof(IRepository))]
    public class Repository : IRepository
    {
        #region Fields

        private readonly ISqliteStorage _sqlite;

        #endregion

        /// <summary>
        /// The storage is resolved once, here, so the container must be able to supply
        /// ISqliteStorage before any Repository is constructed.
        /// </summary>
        public Repository()
        {
            _sqlite = Resolver.Resolve<ISqliteStorage>();
        }

        #region Sync API's

        /// <summary>
        /// InsertOrReplaceWithChildren replaces any existing row with the same primary key. When
        /// recursive is true, related child entities are written as well. If the retries run out,
        /// the entity is not saved and the only trace is the logged error.
        /// </summary>
        public void Save<T>(T entity, bool recursive = false) where T : new()
        {
            try
            {
                _sqlite.TryPolicy.Execute(() =>
                {
                    _sqlite.GetSafeConnection<T>().InsertOrReplaceWithChildren(entity, recursive: recursive);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        /// <summary>
        /// Same as Save, applied to the whole list in one call.
        /// </summary>
        public void SaveAll<T>(IList<T> models, bool recursive = false) where T : new()
        {
            try
            {
                _sqlite.TryPolicy.Execute(() =>
                {
                    _sqlite.GetSafeConnection<T>().InsertOrReplaceAllWithChildren(models, recursive: recursive);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        /// <summary>
        /// The whole lambda, including the vacuum, is repeated on each retry. The recursive path
        /// loads every row of T and deletes each row together with its children. The other path
        /// removes the rows in a single delete.
        /// </summary>
        public void DeleteAll<T>(bool recursive = false) where T : new()
        {
            try
            {
                _sqlite.TryPolicy.Execute(() =>
                {
                    var connection = _sqlite.GetSafeConnection<T>();
                    if (recursive)
                    {
                        var eachData = connection.Table<T>();
                        connection.DeleteAll(eachData, true);
                    }
                    else
                    {
                        connection.DeleteAll<T>();
                    }
                    connection.Execute("vacuum"); // Reclaims unused space after deleting all entities
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        /// <summary>
        /// Any exception, including one raised by the lookup itself, is logged and becomes
        /// default(T), which is null for reference types.
        /// </summary>
        public T Get<T>(object pk, bool recursive = false) where T : new()
        {
            try
            {
                return _sqlite.TryPolicy.Execute(() =>
                {
                    return _sqlite.GetSafeConnection<T>().GetWithChildren<T>(pk, recursive);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }

            return default(T);
        }

        /// <summary>
        /// Returns the first row that matches the filter. Related children are not loaded.
        /// </summary>
        public T Get<T>(Expression<Func<T, bool>> filter) where T : new()
        {
            try
            {
                return _sqlite.TryPolicy.Execute(() =>
                {
                    return _sqlite.GetSafeConnection<T>().Get<T>(filter);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }

            return default(T);
        }

        /// <summary>
        /// A null filter returns every row. When recursive is true, children are loaded for each
        /// row.
        /// </summary>
        public List<T> GetAll<T>(Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            try
            {
                return _sqlite.TryPolicy.Execute(() =>
                {
                    return _sqlite.GetSafeConnection<T>().GetAllWithChildren<T>(filter, recursive);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }

            return new List<T>();
        }
        #endregion

        #region Async API's

        /// <summary>
        /// The async retry policy is awaited, so a failure after the last retry lands in this catch
        /// rather than in an unobserved task.
        /// </summary>
        public async Task SaveAsync<T>(T entity, bool recursive = false) where T : new()
        {
            try
            {
                await _sqlite.TryPolicyAsync.ExecuteAsync(async () =>
                {
                    await (await _sqlite.GetSafeConnectionAsync<T>()).InsertOrReplaceWithChildrenAsync(entity, recursive: recursive);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        public async Task SaveAllAsync<T>(IList<T> models, bool recursive = false) where T : new()
        {
            try
            {
                await _sqlite.TryPolicyAsync.ExecuteAsync(async () =>
                {
                    await (await _sqlite.GetSafeConnectionAsync<T>()).InsertOrReplaceAllWithChildrenAsync(models, recursive: recursive);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }

        public async Task<T> GetAsync<T>(object pk, bool recursive = false) where T : new()
        {
            try
            {
                return await _sqlite.TryPolicyAsync.ExecuteAsync(async () =>
                {
                    var conn = await _sqlite.GetSafeConnectionAsync<T>();
                    // The non-recursive path uses a plain GetAsync and skips relationship loading
                    // entirely.
                    return !recursive ? await conn.GetAsync<T>(pk) : await conn.GetWithChildrenAsync<T>(pk, recursive: true);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }

            return default(T);
        }

        public async Task<List<T>> GetAllAsync<T>(bool recursive = false) where T : new()
        {
            try
            {
                return await _sqlite.TryPolicyAsync.ExecuteAsync(async () =>
                {
                    var conn = await _sqlite.GetSafeConnectionAsync<T>();
                    // The non-recursive path reads the table as-is; the recursive path also loads
                    // every row's children.
                    return !recursive ? await conn.Table<T>().ToListAsync() : await conn.GetAllWithChildrenAsync<T>(recursive: true);
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }

            return new List<T>();
        }

        /// <summary>
        /// The table name is the [Table] attribute's Name, or the type name when there is no
        /// attribute. A missing table has no column info, so the count is 0 and the result is
        /// false. Unlike the save and get methods, this never creates the table, and any exception
        /// also yields false.
        /// </summary>
        public bool IsExist<T>() where T : new()
        {
            try
            {
                var attributes = typeof(T).GetTypeInfo().GetCustomAttribute<SQLite.TableAttribute>();
                if (attributes != null)
                {
                    return _sqlite.SynchronousConnection.GetTableInfo(attributes.Name).Count > 0;
                }
                else
                {
                    return _sqlite.SynchronousConnection.GetTableInfo(typeof(T).Name).Count > 0;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds raw SQL with the where text inserted verbatim, so it must already be valid SQL.
        /// Example: T marked [Table("users")], where "id = 1" and columns "name", "age" give
        /// "SELECT name, age From users where id = 1". An empty column list gives "*". A null
        /// column list makes string.Join throw, which ends in a logged error and default(T). Only
        /// the first matching row is returned.
        /// </summary>
        public T GetSpecificProperties<T>(string where, params string[] columnNames) where T : new()
        {
            try
            {
                var attributes = typeof(T).GetCustomAttribute<SQLite.TableAttribute>();
                var tableName = attributes == null ? typeof(T).Name : attributes.Name;
                var columns = columnNames != null && columnNames.Length == 0
                    ? "*"
                    : string.Join(", ", columnNames);

                var sqlStatement = $"SELECT {columns} From {tableName} where {where}";
                return _sqlite.SynchronousConnection.FindWithQuery<T>(sqlStatement);
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }

            return default(T);
        }

        /// <summary>
        /// Empties every mapped table in one transaction, so a failure rolls back all the deletes;
        /// the tables themselves stay. TypeMappings is filled by the storage's Initialize, so this
        /// only clears anything after that has run.
        /// </summary>
        public void ClearTables()
        {
            try
            {
                var connection = _sqlite.SynchronousConnection;

                connection.RunInTransaction(() =>
                {
                    foreach (var tableType in _sqlite.TypeMappings)
                    {
                        var mapping = connection.GetMapping(tableType);
                        connection.DeleteAll(mapping);
                    }
                });
            }
            catch (Exception ex)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(ex);
            }
        }
        #endregion
    }
}
