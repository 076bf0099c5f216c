using System.Linq;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.LoginWithEmail.Resources;
using Nop.Core.Infrastructure;
using Nop.Services.Localization;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Logger
{
    public static class InstallLocaleResources
    {
        /// <summary>
        /// Add the plugin's locale resources
        /// </summary>
        public static async Task InstallAsync()
        {
            await EngineContext.Current.Resolve<ILocalizationService>().AddLocaleResourceAsync(AllResources.LocaleResources);
        }

        /// <summary>
        /// Add the plugin's locale resources, or update those that exist
        /// </summary>
        public static Task UpdateAsync()
        {
            return InstallAsync();
        }

        /// <summary>
        /// Delete the resources under the prefix and every resource that InstallAsync added
        /// </summary>
        public static async Task UnInstallAsync(string prefix)
        {
            var localizationService = EngineContext.Current.Resolve<ILocalizationService>();
            await localizationService.DeleteLocaleResourcesAsync(prefix);
            await localizationService.DeleteLocaleResourcesAsync(AllResources.LocaleResources.Keys.ToList());
        }
    }
}
