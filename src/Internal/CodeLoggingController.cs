using System.IO;
using torneTec.Veos.Common.Libraries.BuilderCore;
using torneTec.Veos.Common.Libraries.BuilderCore.Output;
using torneTec.Veos.Common.Libraries.BuilderTypes.Output;
using torneTec.Veos.Common.Libraries.BuilderTypes.Preferences;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Interfaces;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Internal
{
    /// <summary>
    /// Singleton access class to configure codegeneration logging.
    /// </summary>
    internal class CodeLoggingController : ICodeLoggingController
    {
        /// <summary>
        /// The instance for the singleton access.
        /// </summary>
        private static ICodeLoggingController instance;

        /// <summary>
        /// Caches the existing setting upon logger modification.
        /// </summary>
        private LogManagerSettings savedSettings;

        /// <summary>
        /// The syncroot for the singleton instance synchronization.
        /// </summary>
        private static readonly object Syncroot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeLoggingController"/> class.
        /// </summary>
        private CodeLoggingController()
        {
            this.LogFileEnabled = false;
            this.LogFilePath = string.Empty;
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static ICodeLoggingController Instance
        {
            // Creation and lookup both happen under the lock, so only one instance is ever built.
            get
            {
                lock (Syncroot)
                {
                    if (instance == null)
                    {
                        instance = new CodeLoggingController();
                    }

                    return instance;
                }
            }
        }

        /// <summary>
        /// Gets or sets the log file path to be used.
        /// </summary>
        public string LogFilePath { get; set; }

        /// <summary>
        /// Gets a value indicating whether the controller wants to use logging in file.
        /// </summary>
        public bool LogFileEnabled { get; private set; }

        /// <summary>
        /// Setups settings for currently processed bswmodule.
        /// </summary>
        /// <param name="moduleName">Name of the module.</param>
        /// <param name="outputDirectory">Output directory for log file.</param>
        public void SetupModule(string moduleName, string outputDirectory)
        {
            // This is currently always false, so the code generation log is not written to a file.
            this.LogFileEnabled = this.DetermineLogFileEnabled();
            // Example: for the module "Com" and the directory "C:\out", the path is
            // "C:\out\Com.codegen.log".
            this.LogFilePath = Path.Combine(outputDirectory, moduleName + ".codegen.log");

            // Make sure we save the default settings before we stop logging
            this.SaveSettings(BuilderCore.Default.Preferences.CodeGenerationLogging);

            // Possible VEOS-wide logging could have been activated before, so we have to stop it before we update the settings
            this.StopLogging(false);

            // Update CodeGenerationLogManager
            this.UpdateSettings(BuilderCore.Default.Preferences.CodeGenerationLogging);
        }

        /// <summary>
        /// Stops the logging.
        /// </summary>
        /// <param name="restoreDefaultSettings">if set to <c>true</c> [restore default settings].</param>
        public void StopLogging(bool restoreDefaultSettings)
        {
            // Close Log Files
            if (LogManager.HasCodeGenerationLog)
            {
                // The logger must stop before the settings change. The new file settings take
                // effect only when the logger starts again.
                LogManager.StopLogger(LogManager.CodeGenerationLog);
            }

            // Restore Settings
            if (restoreDefaultSettings)
            {
                // This passes true, so the settings saved in SetupModule are restored. If
                // SetupModule was never called, there is nothing to restore.
                this.RestoreSettings(BuilderCore.Default.Preferences.CodeGenerationLogging);
            }
        }

        /// <summary>
        /// Writes relevant settings values to given settings object.
        /// </summary>
        /// <param name="settings">The settings.</param>
        private void UpdateSettings(ILoggingSettings settings)
        {
            // Only the file flag and the path are overwritten. The detail levels stay as they
            // were.
            settings.CreateLogFile = this.LogFileEnabled;
            settings.LogFilePath = this.LogFilePath;
        }

        /// <summary>
        /// Saves relevant settings values from given settings object.
        /// </summary>
        /// <param name="settings">The settings.</param>
        private void SaveSettings(ILoggingSettings settings)
        {
            // A snapshot of the values is taken here, so later changes to the live preferences do
            // not change what will be restored.
            this.savedSettings = new LogManagerSettings(settings);
        }

        /// <summary>
        /// Determines whether log file logging has to be enabled.
        /// </summary>
        /// <returns>
        /// <c>true</c> if log should be enabled; <c>false</c> otherwise
        /// </returns>
        private bool DetermineLogFileEnabled()
        {
            // Logging into file is disabled by default.
            return false;
        }

        /// <summary>
        /// Restores the saved settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        private void RestoreSettings(ILoggingSettings settings)
        {
            if (this.savedSettings != null)
            {
                // All four values are written back, including the detail levels, which
                // UpdateSettings does not touch.
                this.savedSettings.WriteToSettings(settings);
            }
        }

        /// <summary>
        /// Encapsulates settings of the originally existing logging.
        /// </summary>
        private class LogManagerSettings : ILoggingSettings
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="LogManagerSettings"/> class.
            /// </summary>
            /// <param name="settingsToClone">The settings to clone.</param>
            public LogManagerSettings(ILoggingSettings settingsToClone)
            {
                // The values are copied into this object, so it holds a snapshot that stays
                // independent of the live preferences.
                this.CreateLogFile = settingsToClone.CreateLogFile;
                this.DisplayDetailLevel = settingsToClone.DisplayDetailLevel;
                this.LogFileDetailLevel = settingsToClone.LogFileDetailLevel;
                this.LogFilePath = settingsToClone.LogFilePath;
            }

            /// <summary>
            /// Gets or sets a value indicating whether to create log file.
            /// </summary>
            public bool CreateLogFile { get; set; }

            /// <summary>
            /// Gets or sets the log file path.
            /// </summary>
            public string LogFilePath { get; set; }

            /// <summary>
            /// Gets or sets the display detail level.
            /// </summary>
            public VerbosityLevel DisplayDetailLevel { get; set; }

            /// <summary>
            /// Gets or sets the log file detail level.
            /// </summary>
            public VerbosityLevel LogFileDetailLevel { get; set; }

            /// <summary>
            /// Writes relevant settings values to given settings object.
            /// </summary>
            /// <param name="settingsToUpdate">The settings to update.</param>
            internal void WriteToSettings(ILoggingSettings settingsToUpdate)
            {
                settingsToUpdate.CreateLogFile = this.CreateLogFile;
                settingsToUpdate.DisplayDetailLevel = this.DisplayDetailLevel;
                settingsToUpdate.LogFileDetailLevel = this.LogFileDetailLevel;
                settingsToUpdate.LogFilePath = this.LogFilePath;
            }
        }
    }
}
