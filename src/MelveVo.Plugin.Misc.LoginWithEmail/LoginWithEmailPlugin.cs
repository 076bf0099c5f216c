/*
 * Sets up and removes the plugin's stored state: installing adds the locale resources, then saves
 * a settings record that starts disabled, with an empty serial number and debug output off.
 * Uninstalling removes the resources under the plugin's resource prefix and deletes that settings
 * record. Both methods call the base implementation only after their own steps are done. The
 * configuration page URL is the store location followed by a path constant from the logger type.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using MelveVo.Plugin.Misc.LoginWithEmail.Resources;
using Microsoft.AspNetCore.Http;
using Nop.Services.Common;
using Nop.Core;
using Nop.Services.Configuration;
using Nop.Services.Messages;
using Nop.Services.Plugins;
using Nop.Services.Localization;
using System;
using MelveVo.Plugin.Misc.LoginWithEmail.Services;
using System.Linq.Expressions;

namespace MelveVo.Plugin.Misc.LoginWithEmail
{
    /// <summary>
    /// PLugin
    /// </summary>
    public class LoginWithEmailPlugin : BasePlugin, IMiscPlugin
    {
        #region Fields

        private readonly ISettingService _settingService;
        private readonly IWebHelper _webHelper;

        #endregion

        #region Ctor

        public LoginWithEmailPlugin(ISettingService settingService, IWebHelper webHelper)
        {
            _settingService = settingService;
            _webHelper = webHelper;
        }

        #endregion

        #region Methods


        public override string GetConfigurationPageUrl()
        {
            return _webHelper.GetStoreLocation() + PluginLog.AdminConfig;
        }

        /// <summary>
        /// Install the plugin
        /// </summary>
        /// <returns>A task that represents the asynchronous operation</returns>
        public override async Task InstallAsync()
        {

            await InstallLocaleResources.InstallAsync();

            ////settings
            var settings = new LoginWithEmailSettings
            {
                Enabled = false,
                SerialNumber = "",
                showDebugInfo = false,
            };
            // Saving Enabled as false keeps the plugin inactive after install until it is switched
            // on, and while it is false the system warning consumer returns without adding
            // anything.
            await _settingService.SaveSettingAsync(settings);

            await base.InstallAsync();
        }

        /// <summary>
        /// Uninstall the plugin
        /// </summary>
        /// <returns>A task that represents the asynchronous operation</returns>
        public override async Task UninstallAsync()
        {
            await InstallLocaleResources.UnInstallAsync(AllResources.PluginResourcesPrefix);

            ////settings
            await _settingService.DeleteSettingAsync<LoginWithEmailSettings>();

            // Resources and settings are removed before the base uninstall runs, the reverse of
            // install.
            await base.UninstallAsync();
        }

        #endregion
    }
}
