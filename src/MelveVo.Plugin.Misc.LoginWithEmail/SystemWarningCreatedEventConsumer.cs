using System.Threading.Tasks;
using MelveVo.Plugin.Misc.LoginWithEmail.Logger;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Web.Areas.Admin.Models.Common;

namespace MelveVo.Plugin.Misc.LoginWithEmail
{
    /// <summary>
    /// System warning creation event consumer
    /// </summary>
    public class SystemWarningCreatedEventConsumer : IConsumer<SystemWarningCreatedEvent>
    {
        #region Fields
        private readonly ILocalizationService _localizationService;
        private readonly LoginWithEmailSettings _loginWithEmailSettings;

        #endregion

        #region Ctor

        public SystemWarningCreatedEventConsumer(ILocalizationService localizationService,LoginWithEmailSettings loginWithEmailSettings)
        {
            _localizationService = localizationService;
            _loginWithEmailSettings = loginWithEmailSettings;
        }

        #endregion

        #region Method

        /// <summary>
        /// Handle system warning created event
        /// </summary>
        /// <param name="eventMessage">Event</param>
        /// <returns>A task that represents the asynchronous operation</returns>
        public async Task HandleEventAsync(SystemWarningCreatedEvent eventMessage)
        {
            if (_loginWithEmailSettings.Enabled == false)
                return; 

            var message = "";

            //check whether the license has expired
            var testData = new TestDataPlugin();
            if (testData.IsExpired)
                message = await _localizationService.GetResourceAsync("DormeFen.Plugin.Misc.LoginWithEmail.License.Expired");
            else if (!testData.IsRegisted) //and whether it is properly licensed
                message = await _localizationService.GetResourceAsync("DormeFen.Plugin.Misc.LoginWithEmail.License.NotRegistered");

            //if there are some info, add a warning
            if (!string.IsNullOrEmpty(message))
            {
                eventMessage.SystemWarnings.Add(new SystemWarningModel
                {
                    Level = SystemWarningLevel.Warning,
                    Text = PluginLog.SystemName + " - " + message,
                    DontEncode = true,
                });
            }
        }
        #endregion

    }
}
