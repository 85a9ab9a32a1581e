/*
 * Exposes the SQLite async connection and the lock-wrapped synchronous connection, each with a
 * Polly retry policy of matching kind. Initialize and the per-type GetSafeConnection calls sit
 * beside them.
 */
using System;
using System.Threading.Tasks;
using Polly.Retry;
using SQLite;

namespace App.Platform.Services.DatabaseService
{
    public interface ISqliteStorage
    {
        SQLiteAsyncConnection AsyncConnection { get; }

        SQLiteConnectionWithLock SynchronousConnection { get; }

        void Initialize();

        ValueTask<SQLiteAsyncConnection> GetSafeConnectionAsync<T>();

        SQLiteConnectionWithLock GetSafeConnection<T>();

        RetryPolicy TryPolicy { get; }

        AsyncRetryPolicy TryPolicyAsync { get; }

        Type[] TypeMappings { get; }
    }
}
