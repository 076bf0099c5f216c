// Stand-in for nopCommerce 4.40's Nop.Services: only the members that the plugin calls, in memory, seeded from the host's configuration.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Security;
using Nop.Core.Domain.Stores;

namespace Nop.Services.Configuration
{
    public interface ISettingService
    {
        Task<T> GetSettingByKeyAsync<T>(string key, T defaultValue = default, int storeId = 0, bool loadSharedValueIfNotFound = false);
        Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings;
        Task<ISettings> LoadSettingAsync(Type type, int storeId = 0);
        Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0);
        Task SaveSettingAsync<T>(T settings, int storeId = 0);
        Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true);
        Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, bool overrideForStore, int storeId = 0, bool clearCache = true);
        Task ClearCacheAsync();
        Task DeleteSettingAsync<T>();
    }

    /// <summary>Settings by "typename.propertyname" (lower case) and store.</summary>
    public class SettingService(IConfiguration configuration) : ISettingService
    {
        private readonly ConcurrentDictionary<(string Key, int StoreId), string> _settings =
            new(configuration.GetSection("Settings").GetChildren().Select(setting => KeyValuePair.Create(Key(setting.Key, 0), setting.Value)));

        private static (string, int) Key(string key, int storeId) => (key.Trim().ToLowerInvariant(), storeId);

        private static string Key<T, TPropType>(Expression<Func<T, TPropType>> keySelector) =>
            typeof(T).Name + "." + ((MemberExpression)keySelector.Body).Member.Name;

        private static bool IsConvertible(Type type) => TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string));

        public Task<T> GetSettingByKeyAsync<T>(string key, T defaultValue = default, int storeId = 0, bool loadSharedValueIfNotFound = false)
        {
            if (_settings.TryGetValue(Key(key, storeId), out var value) || loadSharedValueIfNotFound && _settings.TryGetValue(Key(key, 0), out value))
                return Task.FromResult((T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value));
            return Task.FromResult(defaultValue);
        }

        public async Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings => (T)await LoadSettingAsync(typeof(T), storeId);

        public async Task<ISettings> LoadSettingAsync(Type type, int storeId = 0)
        {
            var settings = (ISettings)Activator.CreateInstance(type);
            foreach (var property in type.GetProperties().Where(p => p.CanWrite && IsConvertible(p.PropertyType)))
            {
                var value = await GetSettingByKeyAsync<string>(type.Name + "." + property.Name, null, storeId, true);
                if (value != null)
                    property.SetValue(settings, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
            }
            return settings;
        }

        public Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) =>
            Task.FromResult(_settings.ContainsKey(Key(Key(keySelector), storeId)));

        public Task SaveSettingAsync<T>(T settings, int storeId = 0)
        {
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanRead && IsConvertible(p.PropertyType)))
                SetSetting(typeof(T).Name + "." + property.Name, property.GetValue(settings), storeId);
            return Task.CompletedTask;
        }

        public Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0, bool clearCache = true)
        {
            SetSetting(Key(keySelector), keySelector.Compile()(settings), storeId);
            return Task.CompletedTask;
        }

        public Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, bool overrideForStore, int storeId = 0, bool clearCache = true)
        {
            if (overrideForStore || storeId == 0)
                return SaveSettingAsync(settings, keySelector, storeId, clearCache);
            _settings.TryRemove(Key(Key(keySelector), storeId), out _);
            return Task.CompletedTask;
        }

        private void SetSetting(string key, object value, int storeId) =>
            _settings[Key(key, storeId)] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

        public Task ClearCacheAsync() => Task.CompletedTask;

        public Task DeleteSettingAsync<T>()
        {
            foreach (var key in _settings.Keys.Where(k => k.Key.StartsWith(typeof(T).Name.ToLowerInvariant() + ".")))
                _settings.TryRemove(key, out _);
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Localization
{
    public interface ILocalizationService
    {
        Task<string> GetResourceAsync(string resourceKey);
        Task AddLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null);
        Task DeleteLocaleResourcesAsync(string resourceNamePrefix, int? languageId = null);
        Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null);
    }

    public class LocalizationService(IConfiguration configuration) : ILocalizationService
    {
        private readonly ConcurrentDictionary<string, string> _resources =
            new(configuration.GetSection("Resources").GetChildren().Select(resource => KeyValuePair.Create(resource.Key, resource.Value)), StringComparer.OrdinalIgnoreCase);

        public Task<string> GetResourceAsync(string resourceKey) =>
            Task.FromResult(_resources.TryGetValue(resourceKey, out var value) ? value : resourceKey);

        /// <summary>
        /// languageId is ignored: a single table serves every language, whereas nopCommerce keeps
        /// resources per language and, when no language is given, adds them to each language.
        /// </summary>
        public Task AddLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null)
        {
            foreach (var resource in resources)
                _resources[resource.Key] = resource.Value;
            return Task.CompletedTask;
        }

        public Task DeleteLocaleResourcesAsync(string resourceNamePrefix, int? languageId = null) =>
            DeleteLocaleResourcesAsync(_resources.Keys.Where(k => k.StartsWith(resourceNamePrefix, StringComparison.InvariantCultureIgnoreCase)).ToList(), languageId);

        public Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null)
        {
            foreach (var name in resourceNames)
                _resources.TryRemove(name, out _);
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Stores
{
    public interface IStoreService
    {
        Task<IList<Store>> GetAllStoresAsync();
    }

    public class StoreService(IConfiguration configuration) : IStoreService
    {
        private readonly IList<Store> _stores = configuration.GetSection("Stores").Get<List<Store>>() ?? new();

        public Task<IList<Store>> GetAllStoresAsync() => Task.FromResult(_stores);
    }
}

namespace Nop.Services.Customers
{
    public interface ICustomerService
    {
        Task<Customer> GetCustomerByEmailAsync(string email);
        Task<Customer> GetCustomerByUsernameAsync(string username);
    }

    public class CustomerService(IConfiguration configuration) : ICustomerService
    {
        private readonly List<Customer> _customers = configuration.GetSection("Customers").Get<List<Customer>>() ?? new();

        private Task<Customer> FindAsync(string value, Func<Customer, string> field) => Task.FromResult(string.IsNullOrWhiteSpace(value) ? null :
            _customers.FirstOrDefault(c => string.Equals(field(c), value.Trim(), StringComparison.InvariantCultureIgnoreCase)));

        public Task<Customer> GetCustomerByEmailAsync(string email) => FindAsync(email, c => c.Email);

        public Task<Customer> GetCustomerByUsernameAsync(string username) => FindAsync(username, c => c.Username);
    }

    public interface ICustomerRegistrationService
    {
        Task<CustomerLoginResults> ValidateCustomerAsync(string usernameOrEmail, string password);
        Task<IActionResult> SignInCustomerAsync(Customer customer, string returnUrl, bool isPersist = false);
    }

    public class CustomerRegistrationService(CustomerSettings customerSettings, ICustomerService customerService, IHttpContextAccessor httpContextAccessor)
        : ICustomerRegistrationService
    {
        /// <summary>
        /// Unlike nopCommerce, this method never returns NotRegistered, LockedOut or
        /// MultiFactorAuthenticationRequired. It compares the password in clear text and neither
        /// counts failed attempts nor records the login date. Deletion is checked before activity,
        /// as in nopCommerce.
        /// </summary>
        public virtual async Task<CustomerLoginResults> ValidateCustomerAsync(string usernameOrEmail, string password)
        {
            var customer = customerSettings.UsernamesEnabled
                ? await customerService.GetCustomerByUsernameAsync(usernameOrEmail)
                : await customerService.GetCustomerByEmailAsync(usernameOrEmail);
            if (customer == null)
                return CustomerLoginResults.CustomerNotExist;
            if (customer.Deleted)
                return CustomerLoginResults.Deleted;
            if (!customer.Active)
                return CustomerLoginResults.NotActive;
            return customer.Password == password ? CustomerLoginResults.Successful : CustomerLoginResults.WrongPassword;
        }

        /// <summary>Signs in with an ASP.NET Core cookie named after the customer, then goes to returnUrl or the home page.</summary>
        public virtual async Task<IActionResult> SignInCustomerAsync(Customer customer, string returnUrl, bool isPersist = false)
        {
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, customer.Username ?? customer.Email) }, "Cookies");
            await httpContextAccessor.HttpContext.SignInAsync(new ClaimsPrincipal(identity), new AuthenticationProperties { IsPersistent = isPersist });
            return new RedirectResult(string.IsNullOrEmpty(returnUrl) ? "/" : returnUrl);
        }
    }
}

namespace Nop.Services.Logging
{
    public interface ICustomerActivityService
    {
        Task InsertActivityAsync(string systemKeyword, string comment, BaseEntity entity = null);
    }

    public class CustomerActivityService : ICustomerActivityService
    {
        public ConcurrentQueue<string> Activities { get; } = new();

        public Task InsertActivityAsync(string systemKeyword, string comment, BaseEntity entity = null)
        {
            // The entity argument is ignored, whereas nopCommerce stores the entity's id and type
            // name with the activity and skips activity types that are disabled.
            Activities.Enqueue($"{systemKeyword}: {comment}");
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Messages
{
    public interface INotificationService
    {
        /// <summary>
        /// The encode flag is ignored. nopCommerce HTML-encodes the message when the flag is true
        /// and keeps notifications in TempData, so they survive a redirect, which this per-request
        /// list does not.
        /// </summary>
        void SuccessNotification(string message, bool encode = true);
        void ErrorNotification(string message, bool encode = true);
    }

    /// <summary>Keeps the notifications of the request; the host's layout shows them.</summary>
    public class NotificationService : INotificationService
    {
        public List<(string Type, string Message)> Notifications { get; } = new();

        public void SuccessNotification(string message, bool encode = true) => Notifications.Add(("success", message));

        public void ErrorNotification(string message, bool encode = true) => Notifications.Add(("error", message));
    }
}

namespace Nop.Services.Security
{
    public interface IPermissionService
    {
        Task<bool> AuthorizeAsync(PermissionRecord permission);
    }

    public class PermissionService(IConfiguration configuration) : IPermissionService
    {
        /// <summary>
        /// Every caller gets the same answer, taken from the fixed GrantedPermissions list in
        /// configuration, whereas nopCommerce checks the permission against the current customer's
        /// roles.
        /// </summary>
        public Task<bool> AuthorizeAsync(PermissionRecord permission) =>
            Task.FromResult(configuration.GetSection("GrantedPermissions").Get<string[]>()?.Contains(permission.SystemName) == true);
    }

    public static class StandardPermissionProvider
    {
        public static readonly PermissionRecord ManageSettings = new() { SystemName = "ManageSettings" };
    }
}

namespace Nop.Services.Plugins
{
    public interface IPlugin
    {
        string GetConfigurationPageUrl();
        Task InstallAsync();
        Task UninstallAsync();
    }

    public abstract class BasePlugin : IPlugin
    {
        public virtual string GetConfigurationPageUrl() => null;

        public virtual Task InstallAsync() => Task.CompletedTask;

        public virtual Task UninstallAsync() => Task.CompletedTask;
    }
}

namespace Nop.Services.Common
{
    public interface IMiscPlugin : Nop.Services.Plugins.IPlugin
    {
    }
}

namespace Nop.Services.Events
{
    public interface IConsumer<T>
    {
        Task HandleEventAsync(T eventMessage);
    }
}
