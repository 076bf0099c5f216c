/*
 * Carries the plugin's settings between the admin configuration form and its handler, with
 * captions taken from localization resource keys.
 */
using Nop.Web.Framework;
using Nop.Web.Framework.Mvc.ModelBinding;
using Nop.Web.Framework.Models;
namespace MelveVo.Plugin.Misc.LoginWithEmail.Models
{
    public record LoginWithEmailSettingsModel : BaseNopModel
    {
        /// <summary>
        /// Store scope being edited; in nopCommerce, zero means all stores.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }
        
        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.Enabled")]
        public bool Enabled { get; set; }
        /// <summary>
        /// Only Enabled has a per-store override flag.
        /// </summary>
        public bool Enabled_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.SerialNumber")]
        public string SerialNumber { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.showDebugInfo")]
        public bool showDebugInfo { get; set; }

        /// <summary>
        /// Defaults to false and has no display label.
        /// </summary>
        public bool IsRegisted { get; set; } = false;

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.StoreUrl")]
        public string StoreUrl { get; set; }
    }
}
