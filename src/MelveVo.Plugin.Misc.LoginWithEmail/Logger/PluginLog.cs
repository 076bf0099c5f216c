/*
 * Holds fixed strings and a cutoff date shared by the plugin: the key strings that TestDataPlugin
 * appends to a date prefix when it checks a serial, plus the plugin folder, the theme and default
 * view paths, the view file extension and the admin configuration route.
 */
using System;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Logger
{
    public static class PluginLog
    {
        public static string SystemName { get { return "GoC1GevJpvB0xpgw4Pq4+pYcEpYsOWoMFwXKVoYZ7MVJj0yX5GB97yGbn5NDPOcC"; } }

        public static string SystemName2 { get { return "GoC1GevJpvB0xpgw4Pq4+pYcEpYsOWoMEg3EaIAf6wyy/RhD9w+MnkU7M7wt8+0N"; } }

        public static string SystemName2All { get { return "GoC1GevJpvB0xpgw4Pq4+pYcEpYsOWoMGwqLQ962CCS8IT4g6RJpWQsD3YCetgZAh/uQ9Ux+Dr+birui"; } }

        public static string SystemName3 { get { return "HltrMIaQeEJxkzxSTTQm4llPA3Bw5MxUtnlou4EA3QOTjoUGHRtj1ck3dK6PiXvA"; } }

        public static string Folder { get { return "Plugins"; } }

        /// <summary>
        /// TestDataPlugin treats a decoded serial as expired when its date plus one year and two
        /// days falls before this value.
        /// </summary>
        public static DateTime NopCommerceReleaseDate { get { return new DateTime(2021, 3, 11); } }

        public static string ViewExtension { get { return ".cshtml"; } }

        public static string ThemeFolder { get { return "~/Plugins/MelveVo.Plugin.Misc.LoginWithEmail/Themes"; } }

        public static string DefaultThemeFolder { get { return "~/Plugins/MelveVo.Plugin.Misc.LoginWithEmail/Views"; } }

        public static string AdminConfig { get { return "Admin/LoginWithEmailSettings/Configure"; } }
    }
}
