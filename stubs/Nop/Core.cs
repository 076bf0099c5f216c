// Stand-in for nopCommerce 4.40's Nop.Core and Nop.Data: only the members that the plugin calls, in memory.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Configuration;

namespace Nop.Core
{
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }

    public interface IWebHelper
    {
        string GetStoreHost(bool useSsl);
        string GetStoreLocation(bool? useSsl = null);
    }

    public class WebHelper(IHttpContextAccessor httpContextAccessor) : IWebHelper
    {
        public string GetStoreHost(bool useSsl) => $"{(useSsl ? "https" : "http")}://{httpContextAccessor.HttpContext.Request.Host}/";

        public string GetStoreLocation(bool? useSsl = null)
        {
            var request = httpContextAccessor.HttpContext.Request;
            return GetStoreHost(useSsl ?? request.IsHttps).TrimEnd('/') + request.PathBase + "/";
        }
    }

    public interface IStoreContext
    {
        Task<int> GetActiveStoreScopeConfigurationAsync();
    }

    public class StoreContext(IConfiguration configuration) : IStoreContext
    {
        public Task<int> GetActiveStoreScopeConfigurationAsync() => Task.FromResult(configuration.GetValue<int>("ActiveStoreScopeConfiguration"));
    }
}

namespace Nop.Core.Caching
{
    public class CacheKey
    {
        /// <summary>
        /// The prefixes are dropped, whereas nopCommerce keeps them on the key so that cache
        /// entries can be removed by prefix.
        /// </summary>
        public CacheKey(string key, params string[] prefixes) => Key = key;

        public string Key { get; }
    }

    public interface IStaticCacheManager
    {
        Task<T> GetAsync<T>(CacheKey key, Func<T> acquire);
        CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters);
    }

    public class MemoryCacheManager : IStaticCacheManager
    {
        private readonly ConcurrentDictionary<string, object> _cache = new();

        /// <summary>
        /// Entries never expire and nothing removes them, unlike nopCommerce's memory cache, which
        /// applies the key's cache time.
        /// </summary>
        public Task<T> GetAsync<T>(CacheKey key, Func<T> acquire) => Task.FromResult((T)_cache.GetOrAdd(key.Key, _ => acquire()));

        /// <summary>
        /// Parameters are formatted as they are given, whereas nopCommerce first turns an entity
        /// into its Id, a null into the text "null" and a list of ids into joined values.
        /// </summary>
        public CacheKey PrepareKeyForDefaultCache(CacheKey cacheKey, params object[] cacheKeyParameters) =>
            new(string.Format(cacheKey.Key, cacheKeyParameters));
    }
}

namespace Nop.Core.Configuration
{
    public interface ISettings
    {
    }

    public class AppSettings
    {
    }
}

namespace Nop.Core.Infrastructure
{
    public class NopEngine
    {
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>Resolves from the current request's services, else from the host's.</summary>
        public T Resolve<T>() where T : class
        {
            var httpContext = ServiceProvider?.GetService<IHttpContextAccessor>()?.HttpContext;
            return (httpContext?.RequestServices ?? ServiceProvider)?.GetService<T>();
        }
    }

    public static class EngineContext
    {
        public static NopEngine Current { get; } = new();
    }

    public interface INopFileProvider
    {
        string MapPath(string path);
        bool FileExists(string filePath);
    }

    public class NopFileProvider(IWebHostEnvironment environment) : INopFileProvider
    {
        public string MapPath(string path) => Path.Combine(environment.ContentRootPath, path.TrimStart('~', '/'));

        public bool FileExists(string filePath) => File.Exists(filePath);
    }

    public interface INopStartup
    {
        void ConfigureServices(IServiceCollection services, IConfiguration configuration);
        void Configure(IApplicationBuilder application);
        int Order { get; }
    }

    public interface ITypeFinder
    {
    }
}

namespace Nop.Core.Infrastructure.DependencyManagement
{
    public interface IDependencyRegistrar
    {
        void Register(IServiceCollection services, Nop.Core.Infrastructure.ITypeFinder typeFinder, AppSettings appSettings);
        int Order { get; }
    }
}

namespace Nop.Core.Domain.Stores
{
    public class Store : BaseEntity
    {
        public string Url { get; set; }
    }
}

namespace Nop.Core.Domain.Customers
{
    public class Customer : BaseEntity
    {
        public string Username { get; set; }
        public string Email { get; set; }
        public bool Active { get; set; }
        public bool Deleted { get; set; }
        /// <summary>Kept in clear: the stand-in has no encryption service.</summary>
        public string Password { get; set; }
    }

    public class CustomerSettings : ISettings
    {
        public bool UsernamesEnabled { get; set; }
    }

    public enum CustomerLoginResults
    {
        Successful = 1,
        CustomerNotExist = 2,
        WrongPassword = 3,
        NotActive = 4,
        Deleted = 5,
        NotRegistered = 6,
        LockedOut = 7,
        MultiFactorAuthenticationRequired = 8
    }
}

namespace Nop.Core.Domain.Security
{
    public class PermissionRecord
    {
        public string SystemName { get; set; }
    }
}

namespace Nop.Data
{
    public static class DataSettingsManager
    {
        /// <summary>
        /// This stub always reports true, whereas nopCommerce reads its data settings to decide
        /// whether a database is installed.
        /// </summary>
        public static bool IsDatabaseInstalled() => true;
    }
}
