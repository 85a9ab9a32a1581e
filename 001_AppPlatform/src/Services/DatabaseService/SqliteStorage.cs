using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Polly;
using Polly.Retry;
using Xamarin.Essentials;
using SQLite;
using App.Platform.Ioc;
using App.Platform.Utils;

namespace App.Platform.Services.DatabaseService
{
    [Provides(typeof(ISqliteStorage), Singleton = true)]
    public class SqliteStorage : ISqliteStorage
    {
        #region Constants

        private static readonly string SQL_FILENAME = "storage.db3";
        private static readonly string DatabasePath = Path.Combine(FileSystem.AppDataDirectory, SQL_FILENAME);

        #endregion

        #region Fields and Properties

        private readonly AppDomain _appDomain;

        /// <summary>
        /// Target schema version that subclasses override. With the base value 0, a new database is
        /// stamped 0, and the migration branch needs a stored version below the target.
        /// </summary>
        protected virtual int DatabaseVersion => 0;

        /// <summary>
        /// Opened on first access to AsyncConnection. Both connections pass true for storing
        /// DateTime as ticks, so the two read and write dates the same way.
        /// </summary>
        readonly Lazy<SQLiteAsyncConnection> _databaseAsyncConnectionHolder = new Lazy<SQLiteAsyncConnection>(() => new SQLiteAsyncConnection(DatabasePath, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex, true));
        readonly Lazy<SQLiteConnectionWithLock> _databaseConnectionHolder = new Lazy<SQLiteConnectionWithLock>(() => new SQLiteConnectionWithLock(new SQLiteConnectionString(DatabasePath, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.FullMutex, true)));

        /// <summary>
        /// Example: attempt 1 waits 2 ms, attempt 2 waits 4 ms, and attempt 10 waits 1024 ms, about
        /// 2 s in all.
        /// </summary>
        private static TimeSpan PollyRetryAttempt(int attemptNumber) => TimeSpan.FromMilliseconds(Math.Pow(2, attemptNumber));

        public SQLiteAsyncConnection AsyncConnection => _databaseAsyncConnectionHolder.Value;
        public SQLiteConnectionWithLock SynchronousConnection => _databaseConnectionHolder.Value;

        public Type[] TypeMappings { get; private set; }

        public RetryPolicy TryPolicy { get; }
        public AsyncRetryPolicy TryPolicyAsync { get; }

        #endregion

        public SqliteStorage(AppDomain appDomain)
        {
            _appDomain = appDomain;
            // Only SQLiteException is retried, up to 10 times after the first try. After that, the
            // last exception reaches the caller; any other exception passes through immediately.
            TryPolicy = Policy.Handle<SQLiteException>().WaitAndRetry(10, PollyRetryAttempt);
            TryPolicyAsync = Policy.Handle<SQLiteException>().WaitAndRetryAsync(10, PollyRetryAttempt);
        }

        #region Public methods

        /// <summary>
        /// Each connection keeps its own table mappings. The async and synchronous connections
        /// therefore each create T's table once, and enable write-ahead logging before doing so.
        /// CreateTables leaves an existing table in place and only adds missing columns.
        /// </summary>
        public async ValueTask<SQLiteAsyncConnection> GetSafeConnectionAsync<T>()
        {
            if (AsyncConnection.TableMappings.All(x => x.MappedType != typeof(T)))
            {
                await AsyncConnection.EnableWriteAheadLoggingAsync().ConfigureAwait(false);
                await AsyncConnection.CreateTablesAsync(CreateFlags.None, typeof(T)).ConfigureAwait(false);
            }

            return AsyncConnection;
        }

        public SQLiteConnectionWithLock GetSafeConnection<T>()
        {
            if (SynchronousConnection.TableMappings.All(x => x.MappedType != typeof(T)))
            {
                SynchronousConnection.EnableWriteAheadLogging();
                SynchronousConnection.CreateTables(CreateFlags.None, typeof(T));
            }

            return SynchronousConnection;
        }

        public void Initialize()
        {
            ConfigureDatabase();
            InitializeMigration();
        }

        #endregion

        #region Private methods 

        void ConfigureDatabase()
        {
            // If a file exists at the older path and that path differs from DatabasePath, the file
            // is moved. File.Move throws when DatabasePath already exists, and that error reaches
            // Initialize's caller. Initialize calls this before InitializeMigration first touches
            // SynchronousConnection.
            var previousPath = Resolver.Resolve<IFileUtils>().PersonalFolderPath;

            if (previousPath != DatabasePath)
            {
                if (File.Exists(previousPath))
                {
                    File.Move(previousPath, DatabasePath);
                }
            }
        }

        /// <summary>
        /// The base hooks do nothing and return completed tasks; InitializeMigration calls them at
        /// fixed points.
        /// </summary>
        protected virtual Task MigrateDataFromLegacyDb()
        {
            return Task.FromResult(false);
        }

        protected virtual Task PreMigration()
        {
            return Task.FromResult(false);
        }

        protected virtual Task PostMigration()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Runs synchronously: Initialize returns only after the migration steps finish, and
        /// exceptions here reach the caller.
        /// </summary>
        void InitializeMigration()
        {
            // Temporary storage is set to file mode and pointed at the cache directory.
            SynchronousConnection.Execute("PRAGMA auto_vacuum = FULL");
            SynchronousConnection.Execute("PRAGMA temp_store = 1");
            SynchronousConnection.Execute($"PRAGMA temp_store_directory = '{FileSystem.CacheDirectory}'");

            // Get the current user_version from SQLite.
            var version = SynchronousConnection.ExecuteScalar<int>("PRAGMA user_version");
            // Get the number of tables that exist in the database.
            var numTables = SynchronousConnection.ExecuteScalar<int>("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name != 'android_metadata' AND name != 'sqlite_sequence';");

            // A database with user_version 0 and no tables is new, so it is stamped with
            // DatabaseVersion. Because it has no tables, the migration branch below is skipped.
            if (version == 0 && numTables == 0)
            {
                SynchronousConnection.ExecuteScalar<int>($"PRAGMA user_version = {DatabaseVersion}");
            }

            // Tables with user_version 0 mean a database that was never stamped. After the legacy
            // hook runs, it also goes through the migration branch when DatabaseVersion is above
            // 0.
            if (version == 0 && numTables > 0)
            {
                // The hook runs on a thread-pool thread and is blocked on until it finishes, so
                // Initialize stays synchronous and does not wait on the caller's synchronization
                // context.
                Task.Run(() => MigrateDataFromLegacyDb()).GetAwaiter().GetResult();
            }

            if (version < DatabaseVersion && numTables > 0)
            {
                Task.Run(() => PreMigration()).GetAwaiter().GetResult();
                // A file's version is the first run of digits in its resource name; for example,
                // "App.Resources.Migrations.V2.sql" gives 2. A name with no digits parses to 0.
                // Files are applied in ascending version order.
                var files = GetMigrationFiles(_appDomain.BaseAssembly).Select(f =>
                {
                    Int32.TryParse(Regex.Match(f, @"\d+").Value, out int ver);
                    return new { SqlVersion = ver, Path = f };
                }).OrderBy(x => x.SqlVersion);

                foreach (var file in files)
                {
                    // Example: a stored version of 1 with files 1, 2 and 3 runs only files 2 and
                    // 3.
                    if (file.SqlVersion > version)
                    {
                        foreach (var query in GetSqlQueries(ReadFileFromAssets(_appDomain.BaseAssembly, file.Path)))
                        {
                            try
                            {
                                SynchronousConnection.Execute(query);
                            }
                            catch (SQLiteException)
                            {
                                // attempting to add a column that already exists, or dropping a table that doesn't exist.
                                // thus diregarding the sqlexception for now!
                            }
                        }
                    }
                }
                Task.Run(() => PostMigration()).GetAwaiter().GetResult();
            }

            // Every start recomputes the mapped types and creates any missing tables or columns,
            // after migrations have run.
            TypeMappings = _appDomain.AppAssemblies.SelectMany(assembly => assembly.ExportedTypes.Where(t => t.GetTypeInfo().CustomAttributes.Any(cad => cad.AttributeType == typeof(TableAttribute)))).ToArray();
            SynchronousConnection.CreateTables(CreateFlags.None, TypeMappings);
        }

        static string[] GetMigrationFiles(Assembly baseAssembly)
        {
            // The text before the first comma of the assembly's full name is its simple name, used
            // to find resources under "<name>.Resources.Migrations.".
            string projectNamespace = baseAssembly.FullName.Split(',').FirstOrDefault();

            return baseAssembly.GetManifestResourceNames()
                            .Where(x => x.Contains(projectNamespace + ".Resources.Migrations."))
                            .ToArray();
        }

        static string[] GetSqlQueries(string text)
        {
            // Each "--" comment line, with the newlines around it, separates queries. For example,
            // "-- a\nCREATE X;\n-- b\nALTER Y;" gives "CREATE X;" and "ALTER Y;", and empty pieces
            // are dropped. Text between two comment lines goes to Execute as a single query.
            return Regex.Split(text, @"\n?\-\-.*\n+").Where(x => !string.IsNullOrEmpty(x)).ToArray();
        }

        static string ReadFileFromAssets(Assembly baseAssembly, string file)
        {
            // A missing resource yields empty text, so that migration file contributes no queries.
            Stream stream = baseAssembly.GetManifestResourceStream(file);
            string text = string.Empty;
            if (stream != null)
            {
                using (var reader = new StreamReader(stream))
                {
                    text = reader.ReadToEnd();
                }
            }
            return text;
        }

        #endregion
    }
}
