using System.Collections.Generic;
using System.Linq;
using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using Microsoft.AspNetCore.Mvc.Razor;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Infrastructure
{
    /// <summary>
    /// Looks for a view by name in the plugin's views first, so that it replaces the store's view of that name
    /// </summary>
    public class LoginWithEmailViewLocationExpander : IViewLocationExpander
    {
        public void PopulateValues(ViewLocationExpanderContext context)
        {
        }

        public IEnumerable<string> ExpandViewLocations(ViewLocationExpanderContext context, IEnumerable<string> viewLocations)
        {
            return new[] { $"{PluginLog.DefaultThemeFolder}/{{0}}{PluginLog.ViewExtension}" }.Concat(viewLocations);
        }
    }
}
