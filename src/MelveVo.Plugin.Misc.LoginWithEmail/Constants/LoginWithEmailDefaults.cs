using MelveVo.Plugin.Misc.LoginWithEmail.Resources;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Constants
{
    /// <summary>
    /// Keys shared by the settings controller and the resource list; each must match an entry in
    /// AllResources, or the lookup shows the bare key instead of text.
    /// </summary>
    public static class LoginWithEmailDefaults
    {
        /// <summary>Resources of the expired and not registered licence</summary>
        public const string LicenseExpired = "DormeFen.Plugin.Misc.LoginWithEmail.License.Expired";
        public const string LicenseNotRegistered = "DormeFen.Plugin.Misc.LoginWithEmail.License.NotRegistered";

        /// <summary>Activity type and comment resource of a settings change</summary>
        public const string EditSettingsActivity = "EditSettings";
        public const string EditSettingsComment = AllResources.PluginResourcesPrefix + ".ActivityLog.EditSettings";

        /// <summary>Resource of the "settings saved" message</summary>
        public const string Saved = AllResources.PluginResourcesPrefix + ".Saved";
    }

    public static class ViewNames
    {
        public const string Configure = "Configure";
    }
}
