/*
 * Lets customers log in with their email while the store requires usernames. When the plugin is
 * enabled, the typed value is looked up as an email, and a found customer's username is handed to
 * the base validation. In every other case the typed value reaches the base unchanged, and each
 * attempt's result is appended to the debug log.
 */
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using Microsoft.AspNetCore.Http;
using Nop.Core.Domain.Customers;
using Nop.Services.Customers;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Services
{
    /// <summary>
    /// Customer registration service that also takes a registered customer's email where usernames are enabled
    /// </summary>
    public class EmailCustomerRegistrationService : CustomerRegistrationService
    {
        #region Fields
        private readonly CustomerSettings _customerSettings;
        private readonly ICustomerService _customerService;
        private readonly LoginWithEmailSettings _loginWithEmailSettings;
        #endregion

        #region Ctor
        public EmailCustomerRegistrationService(CustomerSettings customerSettings,
            ICustomerService customerService,
            IHttpContextAccessor httpContextAccessor,
            LoginWithEmailSettings loginWithEmailSettings)
            : base(customerSettings, customerService, httpContextAccessor)
        {
            _customerSettings = customerSettings;
            _customerService = customerService;
            _loginWithEmailSettings = loginWithEmailSettings;
        }
        #endregion

        #region Methods
        public override async Task<CustomerLoginResults> ValidateCustomerAsync(string usernameOrEmail, string password)
        {
            // The email lookup runs only when the plugin is enabled; when it is disabled the
            // customer stays null.
            var customer = _loginWithEmailSettings.Enabled ? await _customerService.GetCustomerByEmailAsync(usernameOrEmail) : null;
            // Example: with usernames on, a registered email and a wrong password give the base
            // the stored username, so the result is the base's wrong-password outcome rather than
            // customer-not-found.
            var result = await base.ValidateCustomerAsync(customer != null && _customerSettings.UsernamesEnabled ? customer.Username : usernameOrEmail, password);

            // Only the typed value and the result are written, not the password.
            new DebugLogger(_loginWithEmailSettings.showDebugInfo).WriteLine($"Login \"{usernameOrEmail}\": {result}");
            return result;
        }
        #endregion
    }
}
