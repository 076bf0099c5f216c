/*
 * Stored plugin options: an on/off switch, a serial number string and a debug-output flag.
 */
using Nop.Core.Configuration;
using System.ComponentModel.DataAnnotations;

namespace MelveVo.Plugin.Misc.LoginWithEmail
{
    public class LoginWithEmailSettings : ISettings
    {
        public bool Enabled { get; set; }

        public string SerialNumber { get; set; }

        public bool showDebugInfo { get; set; }
    }
}
