/*
 * Sets up per-module code generation logging; SetupModule prepares a log path, StopLogging closes
 * it and can restore earlier settings.
 */
namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Interfaces
{
    public interface ICodeLoggingController
    {
        string LogFilePath { get; set; }

        bool LogFileEnabled { get; }

        void SetupModule(string moduleName, string outputDirectory);

        void StopLogging(bool restoreDefaultSettings);
    }
}
