/*
 * Disposable asynchronous cache contract: typed get, set and get-or-set by string key for
 * reference types with an optional time-to-live, key removal, cleanup, and separate storage of
 * account data by account id.
 */
using System;
using System.Threading.Tasks;

namespace solritra.lib.common.library.RockDb
{
    public interface IRocksDbDiskCache : IDisposable
    {
        Task<T> GetAsync<T>(string key) where T : class;
        Task SetAsync<T>(string key, T value, TimeSpan? ttl = null) where T : class;
        Task<T> GetOrSetAsync<T>(string key, Func<Task<T>> factory, TimeSpan? ttl = null) where T : class;
        Task RemoveAsync(string key);
        Task CleanupAsync();

        Task SaveAccountAsync(object accountJson, string accountId);
        Task<string> GetAccountAsync(string accountId);
    }
}
