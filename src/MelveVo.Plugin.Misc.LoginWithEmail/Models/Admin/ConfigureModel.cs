/*
 * Carries the plugin's admin configuration form values, with labels taken from the locale resource
 * keys given in NopResourceDisplayName.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Models.Admin
{
    public record ConfigureModel : BaseNopModel
    {
        public int ActiveStoreScopeConfiguration { get; set; }
        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.Enabled")]
        public bool Enabled { get; set; }
        /// <summary>
        /// Pairs with Enabled and is set per store according to ActiveStoreScopeConfiguration,
        /// following the nopCommerce multi-store settings pattern.
        /// </summary>
        public bool Enabled_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.SerialNumber")]
        public string SerialNumber { get; set; }


        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.showDebugInfo")]
        public bool showDebugInfo { get; set; }
        public bool IsRegisted { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.LoginWithEmail.StoreUrl")]
        public string StoreUrl { get; set; }

    }
}
