/*
 * Drives the plugin end to end through a WebApplicationFactory host that each test builds for
 * itself. Tests post forms, read back the HTML, the plugin list, the stored settings and the
 * resources, and compare them with the exact texts from AllResources. Host applies configuration
 * pairs before start-up. Post form-encodes fields, Login posts credentials and returns the page
 * body, and SaveSettings fetches the settings page first, because each save needs that page's
 * antiforgery token.
 */
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Logging;
using Xunit;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Tests
{
    //the plugin's jobs through the stand-in host; one class, so that one test at a time writes the host's log file
    public class PluginJobsTests
    {
        private const string Admin = "/Admin/LoginWithEmailSettings/";
        private const string Configure = Admin + "Configure";
        /// <summary>
        /// Uninstall is derived from this URL by replacing "Install", which changes every
        /// occurrence of that word in the string.
        /// </summary>
        private const string Install = "/Admin/Plugin/Install?systemName=MelveVo.Plugin.Misc.LoginWithEmail";
        /// <summary>
        /// These two texts must equal the licence values in AllResources, because they are matched
        /// inside rendered pages.
        /// </summary>
        private const string Expired = "The serial number of Login with email has expired.";
        private const string NotRegistered = "Login with email is not registered: enter a valid serial number.";

        /// <summary>
        /// Each pair is applied with UseSetting, for example a store scope or a granted permission.
        /// With no pairs, the host starts with its defaults.
        /// </summary>
        private static WebApplicationFactory<Program> Host(params (string Key, string Value)[] configuration) =>
            new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
            {
                foreach (var (key, value) in configuration)
                    builder.UseSetting(key, value);
            });

        private static Task<HttpResponseMessage> Post(HttpClient client, string url, params (string Key, string Value)[] form) =>
            client.PostAsync(url, new FormUrlEncodedContent(form.Select(field => KeyValuePair.Create(field.Key, field.Value))));

        /// <summary>
        /// The password defaults to a value that the tests treat as correct, and the response body
        /// is returned so the tests can check errors or the signed-in name.
        /// </summary>
        private static async Task<string> Login(HttpClient client, string usernameOrEmail, string password = "secret") =>
            await (await Post(client, "/login/", ("Username", usernameOrEmail), ("Password", password))).Content.ReadAsStringAsync();

        //posts the settings form with its antiforgery token
        private static async Task<string> SaveSettings(HttpClient client, params (string Key, string Value)[] form)
        {
            // The pattern expects the hidden input's type and value attributes right after its
            // name, so a change in attribute order breaks every save.
            var token = Regex.Match(await client.GetStringAsync(Configure), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)").Groups[1].Value;
            return await (await Post(client, Configure, form.Append(("__RequestVerificationToken", token)).ToArray())).Content.ReadAsStringAsync();
        }

        [Fact]
        public async Task PluginList_Install_Uninstall()
        {
            using var host = Host();
            var client = host.CreateClient();
            var resources = host.Services.GetRequiredService<ILocalizationService>();
            var settings = host.Services.GetRequiredService<ISettingService>();
            // The keys cover both prefixes, so the test checks that uninstall removes resources by
            // prefix and by key alike.
            string[] keys = { "Admin.MelveVo.Plugin.Misc.LoginWithEmail.SerialNumber", "DormeFen.Plugin.Misc.LoginWithEmail.License.Expired", "DormeFen.Plugin.Misc.LoginWithEmail.License.NotRegistered" };
            // Reads the three stored settings as strings, in this fixed order, for comparison with
            // an array.
            Task<string[]> Settings() => Task.WhenAll(new[] { "Enabled", "SerialNumber", "showDebugInfo" }.Select(name => settings.GetSettingByKeyAsync<string>("LoginWithEmailSettings." + name)));
            Assert.Equal("Login with email (MelveVo.Plugin.Misc.LoginWithEmail), installed: False, configure: http://localhost" + Configure, await client.GetStringAsync("/Admin/Plugin/List"));

            await client.PostAsync(Install, null);
            Assert.Contains("installed: True", await client.GetStringAsync("/Admin/Plugin/List"));
            Assert.Equal(new[] { "Serial number", Expired, NotRegistered }, await Task.WhenAll(keys.Select(resources.GetResourceAsync)));
            // The install stores defaults: Enabled and showDebugInfo as "False", and an empty
            // serial number.
            Assert.Equal(new[] { "False", "", "False" }, await Settings());

            await client.PostAsync(Install.Replace("Install", "Uninstall"), null);
            // After uninstall each lookup echoes its own key, which shows that the resource is
            // gone.
            Assert.Equal(keys, await Task.WhenAll(keys.Select(resources.GetResourceAsync)));
            // Three nulls: every setting was deleted, not just reset.
            Assert.Equal(new string[3], await Settings());
        }

        [Fact]
        public async Task SettingsPage_Save_ShowsValuesAndLicence_OnlyWithSaveButton()
        {
            using var host = Host();
            var client = host.CreateClient();
            var page = await client.GetStringAsync(Configure);
            Assert.Contains("Serial number</label> <input type=\"text\" id=\"SerialNumber\" name=\"SerialNumber\" value=\"\"", page);
            Assert.Contains("name=\"StoreUrl\" value=\"localhost\"", page);
            // An empty serial number shows the not-registered licence error on the page.
            Assert.Contains($"<div class=\"alert-error\">{NotRegistered}</div>", page);

            // The serial number is padded with spaces; later assertions show it stored trimmed.
            // The "save" field stands for the save button.
            var saved = await SaveSettings(client, ("Enabled", "true"), ("SerialNumber", " MS37336156BC "), ("showDebugInfo", "true"), ("save", ""));
            Assert.Contains("<div class=\"alert-success\">The settings have been saved.</div>", saved);
            Assert.Contains($"<div class=\"alert-error\">{Expired}</div>", saved);
            Assert.Contains("EditSettings: Edited the Login with email settings", ((CustomerActivityService)host.Services.GetRequiredService<ICustomerActivityService>()).Activities);

            // This post lacks the "save" field. The checks that follow show that nothing changed:
            // the serial number and both checkboxes keep their saved values.
            await SaveSettings(client, ("SerialNumber", "WRONG-SERIAL"));
            page = await client.GetStringAsync(Configure);
            Assert.Contains("name=\"SerialNumber\" value=\"MS37336156BC\"", page);
            // With (?s), the dot also matches newlines, so both checkboxes may appear anywhere on
            // the page, in this order.
            Assert.Matches("(?s)checked=\"checked\"[^>]*id=\"Enabled\".*checked=\"checked\"[^>]*id=\"showDebugInfo\"", page);
        }

        [Fact]
        public async Task AdminActions_WithoutManageSettings_AreRefused()
        {
            // Only an unrelated permission is granted, so each admin action must answer 403.
            using var host = Host(("GrantedPermissions:0", "ManageOrders"));
            foreach (var action in new[] { "Configure", "GetLogFile", "ClearLogFile" })
                Assert.Equal(HttpStatusCode.Forbidden, (await host.CreateClient().GetAsync(Admin + action)).StatusCode);
        }

        [Fact]
        public async Task Save_WithStoreScope_SavesEnabledForThatStoreOnlyWhenOverridden()
        {
            using var host = Host(("ActiveStoreScopeConfiguration", "2"));
            var client = host.CreateClient();
            var settings = host.Services.GetRequiredService<ISettingService>();
            // Without the override flag, a save under store scope 2 writes no store-specific
            // value, and the setting for that store stays null.
            await SaveSettings(client, ("Enabled", "true"), ("save", ""));
            Assert.Null(await settings.GetSettingByKeyAsync<string>("LoginWithEmailSettings.Enabled", storeId: 2));

            await SaveSettings(client, ("Enabled", "true"), ("Enabled_OverrideForStore", "true"), ("save", ""));
            Assert.Equal("True", await settings.GetSettingByKeyAsync<string>("LoginWithEmailSettings.Enabled", storeId: 2));
            Assert.Matches("checked=\"checked\"[^>]*id=\"Enabled_OverrideForStore\"", await client.GetStringAsync(Configure));
        }

        [Fact]
        public async Task SystemWarning_WhenEnabled_TellsTheLicenceState()
        {
            using var host = Host();
            var client = host.CreateClient();
            // Each case gives an enabled flag, a serial number and the expected warning text. The
            // assertion compares only the text after the last " - " separator, and the disabled
            // case expects that tail to be empty.
            foreach (var (enabled, serial, warning) in new[] { ("false", "", ""), ("true", "", NotRegistered), ("true", "MS37336156BC", Expired) })
            {
                await SaveSettings(client, ("Enabled", enabled), ("SerialNumber", serial), ("save", ""));
                Assert.Equal(warning, (await client.GetStringAsync("/Admin/Common/Warnings")).Split(" - ").Last());
            }
        }

        [Fact]
        public async Task LoginPage_AndCheckoutAsGuest_AndThemeOverride()
        {
            using var host = Host();
            var client = host.CreateClient();
            await client.PostAsync(Install, null);
            var page = await client.GetStringAsync("/login/");
            Assert.Contains("<label for=\"Username\">Username or email</label>", page);
            // The plain login page must not show the guest checkout text; only the
            // checkout-as-guest route adds it.
            Assert.DoesNotContain("as a guest", page);
            Assert.Contains("<p>Log in to check out, or check out as a guest.</p>", await client.GetStringAsync("/login/checkoutasguest"));

            // A Login view is written into the plugin's Plain theme folder, and switching the
            // Theme setting must make that view win over the default.
            var view = new FileInfo(host.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath + "/Plugins/MelveVo.Plugin.Misc.LoginWithEmail/Themes/Plain/Login.cshtml");
            view.Directory.Create();
            File.WriteAllText(view.FullName, "Plain theme");
            host.Services.GetRequiredService<IConfiguration>()["Theme"] = "Plain";
            Assert.Equal("Plain theme", await client.GetStringAsync("/login/"));
            // The view is removed at the end, so the default login view is back for later runs.
            view.Delete();
        }

        [Fact]
        public void ViewLookedUpByName_IsThePluginsView()
        {
            using var host = Host();
            using var scope = host.Services.CreateScope();
            var context = new ActionContext(new DefaultHttpContext { RequestServices = scope.ServiceProvider }, new RouteData(), new ActionDescriptor());
            // The view is looked up by name alone, outside any controller, and must resolve to the
            // plugin's copy rather than the store's.
            var result = scope.ServiceProvider.GetRequiredService<IRazorViewEngine>().FindView(context, "Login", true);
            Assert.Equal("/Plugins/MelveVo.Plugin.Misc.LoginWithEmail/Views/Login.cshtml", result.View?.Path);
        }

        [Fact]
        public async Task Login_WhenEnabled_TakesEmailOrUsername_RefusesWrongCredentials()
        {
            using var host = Host(("Settings:LoginWithEmailSettings.Enabled", "True"));
            var client = host.CreateClient();
            // A wrong password, an unknown email and an inactive account each give their own
            // error, and the client stays a guest.
            Assert.Contains("<li>The credentials provided are incorrect</li>", await Login(client, "john@example.com", "wrong"));
            Assert.Contains("<li>No customer account found</li>", await Login(client, "nobody@example.com"));
            Assert.Contains("<li>Account is not active</li>", await Login(client, "anna@example.com"));
            Assert.Equal("guest", await client.GetStringAsync("/"));

            // An email with surrounding spaces still signs in, as the matching username.
            Assert.Equal("jdoe", await Login(client, " john@example.com "));
            // A fresh client shows that a plain username keeps working while the email path is on.
            Assert.Equal("jdoe", await Login(host.CreateClient(), "jdoe"));
        }

        [Fact]
        public async Task Login_WhenDisabled_RefusesEmailWhileUsernamesAreEnabled()
        {
            using var host = Host();
            var client = host.CreateClient();
            // With the plugin off, the email is passed as-is, and with usernames required no
            // customer matches it.
            Assert.Contains("<li>No customer account found</li>", await Login(client, "john@example.com"));
            Assert.Equal("jdoe", await Login(client, "jdoe"));
        }

        [Fact]
        public async Task DebugLog_WrittenOnlyWhenOn_DownloadedAndCleared()
        {
            using var host = Host();
            // Redirects are not followed, so their status codes and targets can be asserted.
            var client = host.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            await client.GetAsync(Admin + "ClearLogFile");
            // The debug flag is off, so this attempt writes nothing, and the download redirects
            // because no file exists.
            await Login(client, "jdoe", "wrong");
            Assert.Equal(HttpStatusCode.Redirect, (await client.GetAsync(Admin + "GetLogFile")).StatusCode);

            await SaveSettings(client, ("showDebugInfo", "true"), ("save", ""));
            // This host has the plugin disabled, so the email reaches validation unchanged and the
            // logged result is CustomerNotExist.
            await Login(client, "john@example.com");
            var log = await client.GetAsync(Admin + "GetLogFile");
            Assert.Equal("LoginWithEmail.log", log.Content.Headers.ContentDisposition?.FileName);
            // The log holds exactly one line: a timestamp, then the message.
            Assert.Matches("^[^\n]* Login \"john@example.com\": CustomerNotExist\r?\n$", await log.Content.ReadAsStringAsync());

            // Clearing redirects back to the settings page. After that the log file is gone, so
            // the download also redirects back.
            foreach (var action in new[] { "ClearLogFile", "GetLogFile" })
                Assert.Equal(Configure, (await client.GetAsync(Admin + action)).Headers.Location?.OriginalString, ignoreCase: true);
        }
    }
}
