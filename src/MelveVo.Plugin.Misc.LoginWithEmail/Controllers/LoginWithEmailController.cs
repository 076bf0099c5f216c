/*
 * Serves a login page whose username field also accepts an email address. The GET action builds an
 * empty LoginModel and renders the view at the path that ResolveViewPathHelper gives. The POST
 * action validates the trimmed entry through the registration service and, on success, signs in
 * the matching customer. Otherwise it re-renders the same view with a localized, model-wide error.
 */
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.LoginWithEmail.Helpers;
using Microsoft.AspNetCore.Mvc;
using Nop.Core.Domain.Customers;
using Nop.Services.Customers;
using Nop.Services.Localization;
using Nop.Web.Framework.Controllers;
using Nop.Web.Models.Customer;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Controllers
{
    /// <summary>
    /// The store's login page, taking a username or an email
    /// </summary>
    public class LoginWithEmailController : BasePluginController
    {
        #region Fields
        private readonly CustomerSettings _customerSettings;
        private readonly ICustomerRegistrationService _customerRegistrationService;
        private readonly ICustomerService _customerService;
        private readonly ILocalizationService _localizationService;
        #endregion

        #region Ctor
        public LoginWithEmailController(CustomerSettings customerSettings,
            ICustomerRegistrationService customerRegistrationService,
            ICustomerService customerService,
            ILocalizationService localizationService)
        {
            _customerSettings = customerSettings;
            _customerRegistrationService = customerRegistrationService;
            _customerService = customerService;
            _localizationService = localizationService;
        }
        #endregion

        #region Methods
        public async Task<IActionResult> Login(bool? checkoutAsGuest)
        {
            // CheckoutAsGuest becomes false when the query carries no value for it.
            var model = new LoginModel
            {
                UsernamesEnabled = _customerSettings.UsernamesEnabled,
                CheckoutAsGuest = checkoutAsGuest.GetValueOrDefault()
            };
            return View(await ResolveViewPathHelper.GetViewPathAsync("Login"), model);
        }

        [HttpPost]
        public async Task<IActionResult> Login(LoginModel model, string returnUrl)
        {
            // Trimming lets an entry with stray spaces match a stored username or email; a missing
            // field stays null rather than becoming an empty string.
            var usernameOrEmail = model.Username?.Trim();
            var loginResult = await _customerRegistrationService.ValidateCustomerAsync(usernameOrEmail, model.Password);
            if (loginResult == CustomerLoginResults.Successful)
            {
                // The username lookup runs first, so if the entry is one customer's username and
                // another customer's email, the first customer is signed in; the email lookup runs
                // only when no username matches.
                var customer = await _customerService.GetCustomerByUsernameAsync(usernameOrEmail) ?? await _customerService.GetCustomerByEmailAsync(usernameOrEmail);
                return await _customerRegistrationService.SignInCustomerAsync(customer, returnUrl, model.RememberMe);
            }

            //a wrong password has the general message, the other results their own
            var resource = loginResult == CustomerLoginResults.WrongPassword ? "Account.Login.WrongCredentials" : $"Account.Login.WrongCredentials.{loginResult}";
            // The empty key makes this a model-wide error rather than a field error; for example,
            // a NotActive result looks up the key Account.Login.WrongCredentials.NotActive.
            ModelState.AddModelError("", await _localizationService.GetResourceAsync(resource));

            // The posted form need not carry UsernamesEnabled, so it is taken from the settings
            // again before the view is shown.
            model.UsernamesEnabled = _customerSettings.UsernamesEnabled;
            return View(await ResolveViewPathHelper.GetViewPathAsync("Login"), model);
        }
        #endregion
    }
}
