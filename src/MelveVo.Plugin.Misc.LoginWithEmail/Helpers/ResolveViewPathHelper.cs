/*
 * Resolves the path of a plugin view, preferring a copy in the store's current theme.
 * GetViewPathAsync adds the view extension if it is missing and then calls GetThemesPathAsync.
 * That method checks the current theme folder, then the default theme folder, then a theme-named
 * subfolder of the plugin folder, and finally falls back to the plugin folder. The chosen path is
 * cached per theme name and file.
 */
using Nop.Core.Caching;
using Nop.Core.Infrastructure;
using MelveVo.Plugin.Misc.LoginWithEmail.Infrastructure.Cache;
using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using System;
using System.Threading.Tasks;
using Nop.Web.Framework.Themes;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Helpers
{
    /// <summary>
    /// Site theme path for views
    /// </summary>
    public class ResolveViewPathHelper
    {

        public static async Task<string> GetViewPathAsync(string viewname)
        {
            // The comparison ignores case, so a name that already ends with the extension in any
            // casing is not extended a second time.
            if (!viewname.EndsWith(PluginLog.ViewExtension, StringComparison.InvariantCultureIgnoreCase))
            {
                viewname += PluginLog.ViewExtension;
            }
            return await GetThemesPathAsync(viewname);
        }

        public static async Task<string> GetThemesPathAsync(string file)
        {
            var currentThemeName = await EngineContext.Current.Resolve<IThemeContext>().GetWorkingThemeNameAsync();
            var cacheManager = EngineContext.Current.Resolve<IStaticCacheManager>();


            // The cache key combines the theme name and the file, so each theme keeps its own
            // result. Because the result is cached, a view file added later is not picked up until
            // that cache entry is gone.
            return await cacheManager.GetAsync(cacheManager.PrepareKeyForDefaultCache(ModelCacheEventConsumer.THEMES_PATH_CacheKey, currentThemeName, file), () =>
            {
                var fileProvider = EngineContext.Current.Resolve<INopFileProvider>();
                var themeViewPath = $"{PluginLog.ThemeFolder}/{currentThemeName}/{file}";
                if (fileProvider.FileExists(fileProvider.MapPath(themeViewPath)))
                    return themeViewPath;
                else
                {
                    themeViewPath = $"{PluginLog.DefaultThemeFolder}/{file}";
                    if (fileProvider.FileExists(fileProvider.MapPath(themeViewPath)))
                        return themeViewPath;
                    else
                    {
                        themeViewPath = $"{PluginLog.Folder}/{currentThemeName}/{file}";
                        if (fileProvider.FileExists(fileProvider.MapPath(themeViewPath)))
                            return themeViewPath;
                        else
                            return $"{PluginLog.Folder}/{file}";

                    }
                }
            });

        }
    }
}
