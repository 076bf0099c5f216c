// Stand-in for nopCommerce 4.40's Nop.Web.Framework and the Nop.Web types that the plugin calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Nop.Core.Infrastructure;
using Nop.Services.Localization;
using Nop.Web.Framework.Models;

namespace Nop.Web.Framework
{
    public static class AreaNames
    {
        public const string Admin = "Admin";
    }
}

namespace Nop.Web.Framework.Models
{
    public record BaseNopModel
    {
    }
}

namespace Nop.Web.Framework.Controllers
{
    public abstract class BaseController : Controller
    {
        /// <summary>
        /// This stub returns a bare 403 status, whereas nopCommerce redirects to its access-denied
        /// page.
        /// </summary>
        protected virtual IActionResult AccessDeniedView() => StatusCode(StatusCodes.Status403Forbidden);
    }

    public abstract class BasePluginController : BaseController
    {
    }

    /// <summary>Selects the action only for a POST whose form holds one of the named buttons.</summary>
    public sealed class FormValueRequiredAttribute(params string[] submitButtonNames) : ActionMethodSelectorAttribute
    {
        public override bool IsValidForRequest(RouteContext routeContext, ActionDescriptor action)
        {
            var request = routeContext.HttpContext.Request;
            return HttpMethods.IsPost(request.Method) && request.HasFormContentType &&
                request.Form.Keys.Any(key => submitButtonNames.Any(name => key.Equals(name, StringComparison.InvariantCultureIgnoreCase)));
        }
    }
}

namespace Nop.Web.Framework.Mvc.Filters
{
    /// <summary>Marks an admin controller; the stand-in host has no admin sign-in, so it checks nothing.</summary>
    public sealed class AuthorizeAdminAttribute : Attribute
    {
        public AuthorizeAdminAttribute(bool ignore = false)
        {
        }
    }
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    public sealed class NopResourceDisplayNameAttribute(string resourceKey) : DisplayNameAttribute
    {
        public override string DisplayName => EngineContext.Current.Resolve<ILocalizationService>().GetResourceAsync(resourceKey).Result;
    }
}

namespace Nop.Web.Framework.Mvc.Routing
{
    public interface IRouteProvider
    {
        void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder);
        int Priority { get; }
    }
}

namespace Nop.Web.Framework.Themes
{
    public interface IThemeContext
    {
        Task<string> GetWorkingThemeNameAsync();
    }

    public class ThemeContext(IConfiguration configuration) : IThemeContext
    {
        public Task<string> GetWorkingThemeNameAsync() => Task.FromResult(configuration["Theme"] ?? "DefaultClean");
    }
}

namespace Nop.Web.Infrastructure
{
    public class BaseRouteProvider
    {
        /// <summary>
        /// The pattern is always empty, which matches nopCommerce only when SEO-friendly language
        /// URLs are off; routes here never get a language prefix.
        /// </summary>
        protected string GetLanguageRoutePattern() => "";
    }
}

namespace Nop.Web.Areas.Admin.Models.Common
{
    public class SystemWarningCreatedEvent
    {
        public IList<SystemWarningModel> SystemWarnings { get; } = new List<SystemWarningModel>();
    }

    public record SystemWarningModel : BaseNopModel
    {
        public SystemWarningLevel Level { get; set; }
        public string Text { get; set; }
        public bool DontEncode { get; set; }
    }

    public enum SystemWarningLevel
    {
        Pass,
        Recommendation,
        CopyrightRemovalKey,
        Warning,
        Fail
    }
}

namespace Nop.Web.Models.Customer
{
    public record LoginModel : BaseNopModel
    {
        public bool CheckoutAsGuest { get; set; }
        public string Email { get; set; }
        public bool UsernamesEnabled { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool RememberMe { get; set; }
    }
}
