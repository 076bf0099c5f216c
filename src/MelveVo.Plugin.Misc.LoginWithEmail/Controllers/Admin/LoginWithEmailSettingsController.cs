/*
 * Backs the admin configuration page of the LoginWithEmail plugin and its debug log tools. The GET
 * Configure action loads the settings for the active store scope, fills a ConfigureModel with them
 * and with the registration state of a TestDataPlugin instance, and shows error notifications
 * based on that state. The POST action writes the posted values back, clears the settings cache,
 * refreshes the registration state, records an activity and then renders the page through the GET
 * action. Two more actions clear the debug log or download it, and every action first checks the
 * ManageSettings permission.
 */
using MelveVo.Plugin.Misc.LoginWithEmail.Constants;
using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using MelveVo.Plugin.Misc.LoginWithEmail.Models.Admin;
using Microsoft.AspNetCore.Mvc;
using Nop.Core;

using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Nop.Services.Messages;
using Nop.Services.Security;
using Nop.Web.Framework;
using Nop.Web.Framework.Controllers;
using Nop.Web.Framework.Mvc.Filters;
using System;
using System.IO;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Controllers.Admin
{
    /// <summary>
    /// POST requests must carry a valid antiforgery token, and the controller is served in the
    /// admin area.
    /// </summary>
    [AutoValidateAntiforgeryToken]
    [AuthorizeAdmin(false)]
    [Area(AreaNames.Admin)]
    public class LoginWithEmailSettingsController : BasePluginController
    {
        #region Fields
        private readonly ISettingService _settingService;
        private readonly IPermissionService _permissionService;
        private readonly ICustomerActivityService _customerActivityService;
        private readonly ILocalizationService _localizationService;
        private readonly INotificationService _notificationService;
        private readonly IStoreContext _storeContext;
        /// <summary>
        /// Created by the constructor rather than injected, so each controller instance has its own
        /// object; Configure reads its state and the POST action refreshes it.
        /// </summary>
        private readonly TestDataPlugin fnstest;
        private bool isvalidate=false;
        private DebugLogger logger;
        #endregion

        #region Ctor
        public LoginWithEmailSettingsController(ISettingService settingService,

            IPermissionService permissionService,
            ICustomerActivityService customerActivityService,
            ILocalizationService localizationService,
            INotificationService notificationService,
            IStoreContext storeContext)
        {
            _permissionService = permissionService;
            _settingService = settingService;
            _customerActivityService = customerActivityService;
            _localizationService = localizationService;
            _notificationService = notificationService;
            _storeContext=storeContext;
            fnstest = new TestDataPlugin();
            logger = new DebugLogger(false);
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Prepare view path
        /// </summary>
        private string GetViewPath(string viewname)
        {
            return PluginLog.DefaultThemeFolder + "/" + viewname + PluginLog.ViewExtension;
        }

        /// <summary>
        /// Show error notification
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="encode">Whether to HTML-encode message text</param>
        private void ErrorNotification(string message, bool encode = true)
        {
            _notificationService.ErrorNotification(message, encode);
        }

        /// <summary>
        /// Show success notification
        /// </summary>
        /// <param name="message">Message</param>
        /// <param name="encode">Whether to HTML-encode message text</param>
        private void SuccessNotification(string message, bool encode = true)
        {
            _notificationService.SuccessNotification(message, encode);
        }

        private async Task CheckTestDataAsync()
        {

            // The expired check comes first, so an expired instance shows only the expired message
            // even when it is also unregistered; when neither case holds, no notification is
            // added.
            if (fnstest.IsExpired)
            {
                ErrorNotification(await _localizationService.GetResourceAsync(LoginWithEmailDefaults.LicenseExpired), true);
             
            }
            else
            {
                if (!fnstest.IsRegisted)
                {
                    ErrorNotification(await _localizationService.GetResourceAsync(LoginWithEmailDefaults.LicenseNotRegistered), true);
          
                }

            }
        }
        #endregion

        #region Methods

        public async Task<IActionResult> Configure()
        {
            // Without ManageSettings the access denied view is returned before locale resources or
            // settings are touched.
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
                return AccessDeniedView();
            // Runs on every page load before the settings are read.
            await InstallLocaleResources.UpdateAsync();
            // Zero means all stores; a positive value is the store chosen in the admin store
            // switcher, and LoadSettingAsync returns values for that scope.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var loginWithEmailSettings = await _settingService.LoadSettingAsync<LoginWithEmailSettings>(storeScope);
            var model = new ConfigureModel
            {
                ActiveStoreScopeConfiguration = storeScope,
                IsRegisted = fnstest.IsRegisted,
                StoreUrl = fnstest.StoreUrl,
                SerialNumber = loginWithEmailSettings.SerialNumber,
                showDebugInfo = loginWithEmailSettings.showDebugInfo,
                Enabled = loginWithEmailSettings.Enabled
            };
            // The per-store override flag only applies when a specific store is selected, so for
            // scope 0 it keeps its default.
            if (storeScope > 0)
                model.Enabled_OverrideForStore = await _settingService.SettingExistsAsync(loginWithEmailSettings, x => x.Enabled, storeScope);   
            await CheckTestDataAsync();
            return View(GetViewPath(ViewNames.Configure), model);
        }

        [HttpPost]
        [FormValueRequired("save")]
        public async Task<IActionResult> Configure(ConfigureModel model)
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
                return AccessDeniedView();
            // An invalid post saves nothing and rebuilds the model from the stored settings
            // through the GET action.
            if (!ModelState.IsValid)
                return await Configure();
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var loginWithEmailSettings = await _settingService.LoadSettingAsync<LoginWithEmailSettings>(storeScope);
            loginWithEmailSettings.showDebugInfo = model.showDebugInfo;
            // Null or empty input is stored as an empty string and other input is trimmed, so "
            // ABC " becomes "ABC" and "   " becomes "".
            loginWithEmailSettings.SerialNumber = string.IsNullOrEmpty(model.SerialNumber) ? "":model.SerialNumber.Trim();
            loginWithEmailSettings.Enabled = model.Enabled;
            // Debug info and serial number are saved with store id 0, so they are shared by all
            // stores whatever scope is selected, while Enabled below follows the store scope and
            // override flag; every save passes false so the cache is cleared once afterwards.
            await _settingService.SaveSettingAsync(loginWithEmailSettings, x => x.showDebugInfo,0,false);
            await _settingService.SaveSettingAsync(loginWithEmailSettings, x => x.SerialNumber,0, false);
            await _settingService.SaveSettingOverridablePerStoreAsync(loginWithEmailSettings, x => x.Enabled, model.Enabled_OverrideForStore, storeScope, false);
            await _settingService.ClearCacheAsync();
            // Must run after the new serial number is saved and the cache cleared, so that the
            // state shown by the following Configure call reflects it.
            await fnstest.RefreshRegisterAsync();

            //activity log
            await _customerActivityService.InsertActivityAsync(LoginWithEmailDefaults.EditSettingsActivity, await _localizationService.GetResourceAsync(LoginWithEmailDefaults.EditSettingsComment), null);
            SuccessNotification(await _localizationService.GetResourceAsync(LoginWithEmailDefaults.Saved));
            // Renders through the GET action instead of redirecting, so the success message and
            // any notification from CheckTestDataAsync appear together.
            return await Configure();


        }

    

        public async Task<IActionResult> ClearLogFile()
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
                return AccessDeniedView();

            // The result of clearing is not checked; the user is always sent back to the
            // configuration page.
            logger.ClearLogFile();

            return RedirectToAction("configure", "LoginWithEmailSettings", new { area = AreaNames.Admin });
        }

        public async Task<IActionResult> GetLogFile()
        {
            if (!await _permissionService.AuthorizeAsync(StandardPermissionProvider.ManageSettings))
                return AccessDeniedView();

            var logFileBytes = await logger.ReadAllBytesAsync();
            // When the logger returns null bytes, no file is sent and the user is redirected to
            // the configuration page.
            if (logFileBytes is not null)
            {
                // The download file name is taken from the name part of the logger's log file
                // path.
                return File(logFileBytes, "application/x-zip-compressed", Path.GetFileName(logger.GetLogFilePath()));
            }

            return RedirectToAction("configure", "LoginWithEmailSettings", new { area = AreaNames.Admin });
        }
        #endregion

    }
}
