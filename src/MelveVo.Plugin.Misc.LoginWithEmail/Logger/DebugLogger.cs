/*
 * Appends UTC-stamped lines to one file under App_Data only while the flag given at construction
 * is on, and reads or deletes that same file whatever the flag. All three methods find the file
 * through GetLogFilePath, so they share one path.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Nop.Core.Infrastructure;

namespace MelveVo.Plugin.Misc.LoginWithEmail.Logger
{
    /// <summary>
    /// Debug log of the plugin, one file under App_Data
    /// </summary>
    public class DebugLogger
    {
        private readonly bool _showDebugInfo;

        public DebugLogger(bool showDebugInfo)
        {
            _showDebugInfo = showDebugInfo;
        }

        public string GetLogFilePath()
        {
            return EngineContext.Current.Resolve<INopFileProvider>().MapPath("~/App_Data/LoginWithEmail.log");
        }

        /// <summary>
        /// Write a line, when the debug info is shown
        /// </summary>
        public void WriteLine(string message)
        {
            if (!_showDebugInfo)
                return;
            var path = GetLogFilePath();
            // AppendAllText fails when the folder is missing, so the folder is created first; a
            // folder that already exists is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, $"{DateTime.UtcNow:u} {message}{Environment.NewLine}");
        }

        public async Task<byte[]> ReadAllBytesAsync()
        {
            var path = GetLogFilePath();
            // Callers get null rather than an empty array when nothing has been logged yet.
            return EngineContext.Current.Resolve<INopFileProvider>().FileExists(path) ? await File.ReadAllBytesAsync(path) : null;
        }

        public void ClearLogFile()
        {
            File.Delete(GetLogFilePath());
        }
    }
}
