using Nop.Core.Caching;
using System;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Infrastructure.Cache
{
    /// <summary>
    /// Model cache event consumer
    /// </summary>
    public class ModelCacheEventConsumer
    {
        /// <summary>
        /// Key for available (active) themes for storefront
        /// </summary>
        public static CacheKey THEMES_PATH_CacheKey => new CacheKey("Nop.plugins.loginwithemail.themes.path-{0}-{1}", Array.Empty<string>());
    }
}
