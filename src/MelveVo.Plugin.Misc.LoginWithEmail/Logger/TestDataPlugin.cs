/*
 * Decides whether the plugin is registered by checking the serial number stored in settings
 * against the store's URLs. The constructor blocks on RefreshRegisterAsync, which resets the
 * public flags, reads and trims the serial, and runs CheckRegistrationAsync unless the serial
 * equals one of two literal values. CheckRegistrationAsync may first decode a dated prefix from a
 * serial starting with "MS". It then tests the remaining serial against each store URL and finally
 * against the current request host. CheckSerial does each test by XORing the normalized URL with a
 * key built from the date string and PluginLog constants.
 */
using Nop.Core;
using Nop.Core.Infrastructure;
using Nop.Services.Configuration;
using Nop.Services.Stores;
using System;
using System.Linq;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Logger
{
    public class TestDataPlugin
    {
        /// <summary>
        /// Trimmed serial from settings, or empty when the setting is absent.
        /// </summary>
        string Serial;

        public string StoreUrl;

        public bool IsRegisted;

        public bool IsExpired;

        public string ErrorMessage = "";

        public TestDataPlugin()
        {
            // Waits synchronously so the flags are final once construction returns; services come
            // from EngineContext, so the engine must already be running.
            RefreshRegisterAsync().Wait();
        }

        public async System.Threading.Tasks.Task RefreshRegisterAsync()
        {
            // Reset first so a repeated refresh does not keep an earlier result.
            this.StoreUrl = "";
            this.IsRegisted = false;
            this.IsExpired = false;
            this.ErrorMessage = "";

            ISettingService settingService = EngineContext.Current.Resolve<ISettingService>();
            if (settingService != null)
            {
                this.Serial = (await settingService.GetSettingByKeyAsync<string>($"{nameof(LoginWithEmailSettings)}.{nameof(LoginWithEmailSettings.SerialNumber)}")) ?? "";
                this.Serial = this.Serial.Trim();
                // For these two values no check runs, so IsRegisted stays false and StoreUrl stays
                // empty.
                if (!(this.Serial.Equals("scpfoundation") || this.Serial.Equals("daocaokas")))
                    await this.CheckRegistrationAsync();
            }
        }

        private string NormalizeStoreUrl(string storeUrl)
        {
            if (storeUrl == null)
                storeUrl = "";

            storeUrl = storeUrl.Trim().ToLower();

            if (storeUrl.StartsWith("/"))
                storeUrl = storeUrl.Substring(1);

            storeUrl = storeUrl.Replace("http://", "").Replace("https://", "");
            if (storeUrl.EndsWith("/"))
                storeUrl = storeUrl.Substring(0, storeUrl.Length - 1);
            if (storeUrl.StartsWith("www."))
                storeUrl = storeUrl.Substring(4, storeUrl.Length - 4);

            if (String.IsNullOrEmpty(storeUrl))
                storeUrl = "";

            return storeUrl.Trim();
        }

        private async System.Threading.Tasks.Task CheckRegistrationAsync()
        {
            string SystemKey = this.Serial;
            string SystemDate = "";

            var storeService = EngineContext.Current.Resolve<IStoreService>();
            var stores = await storeService.GetAllStoresAsync();

            string s = "";
            // Expected layout: "MS", then two day digits, two month digits and four year digits,
            // then "BC" or "AD" at positions 10 and 11. Any other serial skips decoding and is
            // compared whole, with an empty date prefix.
            if (!(String.IsNullOrWhiteSpace(SystemKey)) && SystemKey.StartsWith("MS") && SystemKey.Length >= 12)
            {
                s = SystemKey.Substring(10, 2);
                if (s.Equals("BC") || s.Equals("AD"))
                {
                    int day;
                    int month;
                    int year;
                    if (int.TryParse(SystemKey.Substring(2, 2), out day) &&
                        int.TryParse(SystemKey.Substring(4, 2), out month) &&
                        int.TryParse(SystemKey.Substring(6, 4), out year))
                    {
                        // The zero test applies to the raw digits, before the offsets are
                        // subtracted.
                        if (day != 0 && month != 0 && year != 0)
                        {
                            // Each field is reduced by a fixed offset, so day digits "40" give day
                            // 4; an impossible date makes the constructor throw, which leaves d
                            // null.
                            day = day - 36;
                            month = month - 32;
                            year = year - 4136;
                            DateTime? d = null;
                            try
                            {
                                d = new DateTime(year, month, day);
                            }
                            catch { }
                            if (!d.HasValue)
                            {
                                // Decoding failures set ErrorMessage but still fall through to the
                                // URL loop with the full serial and an empty prefix.
                                this.ErrorMessage = "不是有效的试用授权码!";
                                this.IsRegisted = false;
                            }
                            else
                            {
                                DateTime DateTime = d.Value;
                                DateTime = DateTime.AddYears(1);

                                if (DateTime.AddDays(2) < PluginLog.NopCommerceReleaseDate)
                                {
                                    this.ErrorMessage = "此授权码已过期!";
                                    this.IsRegisted = false;
                                    this.IsExpired = true;
                                }
                                else
                                {
                                    // An "AD" serial registers at once when the first store has a
                                    // URL, and StoreUrl then keeps that URL unnormalized;
                                    // otherwise the URL checks follow.
                                    if (s.Equals("AD"))
                                    {
                                        this.IsRegisted = true;
                                        var store = stores.FirstOrDefault();
                                        if (store != null && !String.IsNullOrWhiteSpace(store.Url))
                                        {
                                            this.StoreUrl = store.Url;
                                            return;
                                        }
                                    }
                                    // Only the part after the first 12 characters is compared,
                                    // with the decoded date itself, not the one-year-later date,
                                    // as the yyMMdd prefix.
                                    SystemKey = SystemKey.Substring(12);
                                    DateTime = d.Value;
                                    SystemDate = DateTime.ToString("yyMMdd");
                                }
                            }
                        }
                        else
                        {
                            this.IsRegisted = false;
                            this.ErrorMessage = "不是有效的试用授权码!";
                        }
                    }
                    else
                    {
                        this.IsRegisted = false;
                        this.ErrorMessage = "不是有效的试用授权码!";
                    }
                }
            }

            // The first store whose normalized URL matches wins; with no match, StoreUrl holds the
            // last URL tried until the host check replaces it.
            foreach (var store in stores)
            {
                if (!String.IsNullOrWhiteSpace(store.Url))
                {
                    this.StoreUrl = this.NormalizeStoreUrl(store.Url);
                    if (this.CheckSerial(this.StoreUrl.ToCharArray(), SystemKey, SystemDate))
                    {
                        IsRegisted = true;
                        break;
                    }
                }
            }
            if (this.IsRegisted)
                return;

            // Fallback: the host of the current request, requested without SSL.
            IWebHelper webHelper = EngineContext.Current.Resolve<IWebHelper>();
            string storeHost = webHelper.GetStoreHost(false);
            this.StoreUrl = this.NormalizeStoreUrl(storeHost);
            if (this.CheckSerial(this.StoreUrl.ToCharArray(), SystemKey, SystemDate))
            {
                this.IsRegisted = true;
            }
        }

        private string XorWithKey(char[] str, char[] key)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            for (short i = 0; i < str.Length; i++)
            {
                // Only the last decimal digit of each XOR result is kept, so char code 97 XOR 71
                // gives 38 and appends '8'; past the key's end the constant 70 is used.
                string s = (i < key.Length ? str[i] ^ key[i] : str[i] ^ 70).ToString();
                strBuilder.Append(s.Last());
            }
            return strBuilder.ToString();
        }

        private bool CheckSerial(char[] str, string serial, string prefix)
        {
            var key = (prefix + PluginLog.SystemName2).ToCharArray();
            // The serial must match the digits for one of two keys, compared case-insensitively.
            var res = XorWithKey(str, key).Equals(serial, StringComparison.InvariantCultureIgnoreCase);
            if (res)
                return true;

            var key2 = (prefix + PluginLog.SystemName2All).ToCharArray();
            if (XorWithKey(str, key2).Equals(serial, StringComparison.InvariantCultureIgnoreCase))
                return true;

            return false;
        }
    }
}
