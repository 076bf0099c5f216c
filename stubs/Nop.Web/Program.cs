// Stand-in for nopCommerce 4.40's Nop.Web: the host program. It does nopCommerce's part with the plugins in Plugins/
// (startups, dependency registrars, settings, event consumers, routes, install and uninstall) and serves a few admin pages as plain text.
using System.Reflection;
using System.Text.Json.Nodes;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Configuration;
using Nop.Core.Domain.Customers;
using Nop.Core.Infrastructure;
using Nop.Core.Infrastructure.DependencyManagement;
using Nop.Services.Configuration;
using Nop.Services.Customers;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Nop.Services.Messages;
using Nop.Services.Plugins;
using Nop.Services.Security;
using Nop.Services.Stores;
using Nop.Web.Areas.Admin.Models.Common;
using Nop.Web.Framework.Mvc.Routing;
using Nop.Web.Framework.Themes;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
var mvc = services.AddControllersWithViews().AddRazorRuntimeCompilation();
services.AddAuthentication("Cookies").AddCookie("Cookies");
services.AddHttpContextAccessor();
services.AddSingleton<IStaticCacheManager, MemoryCacheManager>();
services.AddSingleton<INopFileProvider, NopFileProvider>();
services.AddSingleton<ISettingService, SettingService>();
services.AddSingleton<ILocalizationService, LocalizationService>();
services.AddSingleton<IStoreService, StoreService>();
services.AddSingleton<ICustomerService, CustomerService>();
services.AddSingleton<ICustomerActivityService, CustomerActivityService>();
services.AddSingleton<IPermissionService, PermissionService>();
services.AddSingleton<IWebHelper, WebHelper>();
services.AddSingleton<IStoreContext, StoreContext>();
services.AddSingleton<IThemeContext, ThemeContext>();
services.AddScoped<INotificationService, NotificationService>();
services.AddScoped<ICustomerRegistrationService, CustomerRegistrationService>();

//each Plugins/<folder>/plugin.json names the plugin's assembly
var plugins = new List<(JsonNode Info, Assembly Assembly)>();
foreach (var file in Directory.GetFiles(Path.Combine(builder.Environment.ContentRootPath, "Plugins"), "plugin.json", SearchOption.AllDirectories))
{
    var info = JsonNode.Parse(File.ReadAllText(file));
    var assembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(file), (string)info["FileName"]));
    mvc.AddApplicationPart(assembly);
    plugins.Add((info, assembly));
}
var types = plugins.SelectMany(p => p.Assembly.GetTypes()).Where(t => t.IsClass && !t.IsAbstract).ToList();
IEnumerable<T> Instances<T>() => types.Where(typeof(T).IsAssignableFrom).Select(t => (T)Activator.CreateInstance(t));

var startups = Instances<INopStartup>().OrderBy(s => s.Order).ToList();
foreach (var startup in startups)
    startup.ConfigureServices(services, builder.Configuration);
foreach (var registrar in Instances<IDependencyRegistrar>().OrderBy(r => r.Order))
    registrar.Register(services, null, new AppSettings());
//settings are loaded for the current store: the first one
foreach (var type in types.Where(typeof(ISettings).IsAssignableFrom).Append(typeof(CustomerSettings)))
    services.AddScoped(type, sp => sp.GetRequiredService<ISettingService>()
        .LoadSettingAsync(type, sp.GetRequiredService<IStoreService>().GetAllStoresAsync().Result.FirstOrDefault()?.Id ?? 0).Result);
foreach (var type in types)
    foreach (var consumer in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>)))
        services.AddScoped(consumer, type);

var app = builder.Build();
EngineContext.Current.ServiceProvider = app.Services;
app.UseRouting();
app.UseAuthentication();
foreach (var startup in startups)
    startup.Configure(app);
foreach (var routeProvider in Instances<IRouteProvider>().OrderByDescending(p => p.Priority))
    routeProvider.RegisterRoutes(app);
app.MapControllerRoute("areaRoute", "{area:exists}/{controller=Home}/{action=Index}/{id?}");

// Installed state lives only in this set and is lost when the host restarts, whereas nopCommerce
// records installed plugins in a file under App_Data.
var installed = new HashSet<string>();
IPlugin Plugin(HttpContext context, string systemName) => (IPlugin)ActivatorUtilities.CreateInstance(context.RequestServices,
    plugins.First(p => (string)p.Info["SystemName"] == systemName).Assembly.GetTypes().First(t => !t.IsAbstract && typeof(IPlugin).IsAssignableFrom(t)));

app.MapGet("/", (HttpContext context) => context.User.Identity?.Name ?? "guest");
app.MapGet("/Admin/Plugin/List", (HttpContext context) => string.Join("\n", plugins.Select(p =>
    $"{p.Info["FriendlyName"]} ({p.Info["SystemName"]}), installed: {installed.Contains((string)p.Info["SystemName"])}, configure: {Plugin(context, (string)p.Info["SystemName"]).GetConfigurationPageUrl()}")));
app.MapPost("/Admin/Plugin/Install", async (HttpContext context, string systemName) =>
{
    await Plugin(context, systemName).InstallAsync();
    installed.Add(systemName);
    return Results.Redirect("/Admin/Plugin/List");
});
app.MapPost("/Admin/Plugin/Uninstall", async (HttpContext context, string systemName) =>
{
    await Plugin(context, systemName).UninstallAsync();
    installed.Remove(systemName);
    return Results.Redirect("/Admin/Plugin/List");
});
// The event starts empty, so only warnings added by plugin consumers appear; nopCommerce's
// warnings page first adds its own system checks and then publishes this event.
app.MapGet("/Admin/Common/Warnings", async (HttpContext context) =>
{
    var warnings = new SystemWarningCreatedEvent();
    foreach (var consumer in context.RequestServices.GetServices<IConsumer<SystemWarningCreatedEvent>>())
        await consumer.HandleEventAsync(warnings);
    return string.Join("\n", warnings.SystemWarnings.Select(w => $"{w.Level}: {w.Text}"));
});
app.Run();
