using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using MelveVo.Plugin.Misc.LoginWithEmail.Resources;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Constants
{
    public static class ZYHBAD
    {
        /// <summary>Start and end of an admin view's path</summary>
        public static string ZCFE { get { return PluginLog.DefaultThemeFolder + "/"; } }
        public static string CFGF { get { return PluginLog.ViewExtension; } }

        /// <summary>Resources of the expired and not registered licence</summary>
        public const string EAZB = "DormeFen.Plugin.Misc.LoginWithEmail.License.Expired";
        public const string IAJU = "DormeFen.Plugin.Misc.LoginWithEmail.License.NotRegistered";

        /// <summary>Activity type and comment resource of a settings change</summary>
        public const string AQZD = "EditSettings";
        public const string CIAP = AllResources.PluginResourcesPrefix + ".ActivityLog.EditSettings";

        /// <summary>Resource of the "settings saved" message</summary>
        public const string ZDWF = AllResources.PluginResourcesPrefix + ".Saved";
    }

    public static class MainEntityNames
    {
        public const string EueBackendConfigure = "Configure";
    }
}
