/*
 * Holds the plugin's English locale strings keyed by resource name. InstallLocaleResources adds
 * the whole dictionary, and on uninstall it deletes these keys as well as a prefix. Deleting by
 * key matters because the two licence keys do not start with PluginResourcesPrefix.
 */
using System.Collections.Generic;
using MelveVo.Plugin.Misc.LoginWithEmail.Constants;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Resources
{
    /// <summary>
    /// The plugin's English locale resources
    /// </summary>
    public static class AllResources
    {
        /// <summary>
        /// LoginWithEmailDefaults also builds its comment and saved-message keys from this prefix,
        /// so changing it renames those resources too.
        /// </summary>
        public const string PluginResourcesPrefix = "Admin.MelveVo.Plugin.Misc.LoginWithEmail";

        /// <summary>
        /// Index initializers overwrite, so a repeated key keeps its last text instead of throwing.
        /// The tests compare rendered pages with these exact English strings.
        /// </summary>
        public static Dictionary<string, string> LocaleResources { get; } = new Dictionary<string, string>
        {
            [PluginResourcesPrefix + ".Enabled"] = "Enabled",
            [PluginResourcesPrefix + ".SerialNumber"] = "Serial number",
            [PluginResourcesPrefix + ".showDebugInfo"] = "Show debug info",
            [PluginResourcesPrefix + ".StoreUrl"] = "Store URL",
            [PluginResourcesPrefix + ".IsRegisted"] = "Registered",
            [PluginResourcesPrefix + ".Save"] = "Save",
            [PluginResourcesPrefix + ".GetLogFile"] = "Download the debug log",
            [PluginResourcesPrefix + ".ClearLogFile"] = "Clear the debug log",
            [LoginWithEmailDefaults.EditSettingsComment] = "Edited the Login with email settings",
            [LoginWithEmailDefaults.Saved] = "The settings have been saved.",
            [PluginResourcesPrefix + ".Login.UsernameOrEmail"] = "Username or email",
            [PluginResourcesPrefix + ".Login.Password"] = "Password",
            [PluginResourcesPrefix + ".Login.RememberMe"] = "Remember me",
            [PluginResourcesPrefix + ".Login.LogIn"] = "Log in",
            [PluginResourcesPrefix + ".Login.CheckoutAsGuest"] = "Log in to check out, or check out as a guest.",
            [LoginWithEmailDefaults.LicenseExpired] = "The serial number of Login with email has expired.",
            [LoginWithEmailDefaults.LicenseNotRegistered] = "Login with email is not registered: enter a valid serial number."
        };
    }
}
