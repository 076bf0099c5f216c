using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Nop.Web.Framework.Mvc.Routing;
using Nop.Web.Infrastructure;

namespace MelveVo.Plugin.Misc.LoginWithEmail
{
    /// <summary>
    /// Represents plugin route provider
    /// </summary>
    public class RouteProvider : BaseRouteProvider, IRouteProvider
    {
        /// <summary>
        /// Register routes
        /// </summary>
        /// <param name="endpointRouteBuilder">Route builder</param>
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            var pattern = GetLanguageRoutePattern() + "/";

            //login (login with email)
            endpointRouteBuilder.MapControllerRoute("Login", pattern + "login/",
                 new { controller = "LoginWithEmail", action = "Login" });
            endpointRouteBuilder.MapControllerRoute("LoginCheckoutAsGuest", pattern + "login/checkoutasguest",
                 new { controller = "LoginWithEmail", action = "Login", checkoutAsGuest = true });
        }

        /// <summary>
        /// Gets a priority of route provider
        /// </summary>
        public int Priority
        {
            get { return 100; }
        }
    }
}
