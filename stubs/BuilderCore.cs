// Stand-in for the VEOS builder core (torneTec.Veos.Common.Libraries.BuilderCore): the process-wide
// output method, message forwarder and preferences, raw builder messages and the code generation log.
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.Veos.Common.Libraries.BuilderTypes.Messages;
using torneTec.Veos.Common.Libraries.BuilderTypes.Output;
using torneTec.Veos.Common.Libraries.BuilderTypes.Preferences;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Libraries.BuilderCore
{
    /// <summary>
    /// The process-wide builder services.
    /// </summary>
    public class BuilderCore
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BuilderCore"/> class.
        /// </summary>
        private BuilderCore()
        {
            this.MessageForwarder = new MessageForwarder();
            this.Preferences = new BuilderPreferences();
        }

        /// <summary>
        /// Writes one line of builder output.
        /// </summary>
        /// <param name="text">The line.</param>
        public delegate void TextWriterDelegate(string text);

        /// <summary>Gets the process-wide instance.</summary>
        public static BuilderCore Default { get; } = new BuilderCore();

        /// <summary>Gets or sets the method that receives the builder output.</summary>
        public TextWriterDelegate OutputMethod { get; set; }

        /// <summary>Gets the forwarder of submitted messages.</summary>
        public MessageForwarder MessageForwarder { get; private set; }

        /// <summary>Gets the builder preferences.</summary>
        public BuilderPreferences Preferences { get; private set; }
    }

    /// <summary>
    /// Forwards submitted messages to its subscribers.
    /// </summary>
    public class MessageForwarder
    {
        /// <summary>Raised for each submitted message.</summary>
        public event Action<object, ISubmittedMessage> MessageSubmitted;

        /// <summary>Raised when the message context changes; no stand-in changes it.</summary>
        public event Action<object, MessageContextKind> MessageContextChanged;

        /// <summary>
        /// Submits a message, with its child messages, to the subscribers.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Submit(ISubmittedMessage message)
        {
            this.MessageSubmitted?.Invoke(this, message);
        }
    }

    /// <summary>
    /// The builder preferences.
    /// </summary>
    public class BuilderPreferences
    {
        /// <summary>Gets the settings of the code generation log.</summary>
        public ILoggingSettings CodeGenerationLogging { get; } = new LoggingSettings();
    }

    /// <summary>
    /// Logging settings that keep what is set on them.
    /// </summary>
    public class LoggingSettings : ILoggingSettings
    {
        /// <summary>Gets or sets a value indicating whether a log file is written.</summary>
        public bool CreateLogFile { get; set; }

        /// <summary>Gets or sets the path of the log file.</summary>
        public string LogFilePath { get; set; }

        /// <summary>Gets or sets the display detail level.</summary>
        public VerbosityLevel DisplayDetailLevel { get; set; }

        /// <summary>Gets or sets the log file detail level.</summary>
        public VerbosityLevel LogFileDetailLevel { get; set; }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderCore.Messages
{
    /// <summary>
    /// A raw message that can be submitted to the message forwarder.
    /// </summary>
    public class RawBuilderMessage : ISubmittedMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RawBuilderMessage"/> class.
        /// </summary>
        /// <param name="severity">The severity.</param>
        public RawBuilderMessage(Severity severity)
        {
            this.Severity = severity;
            this.Parameters = new List<OffSimMessageParameter>();
            this.ChildMessages = new List<ISubmittedMessage>();
        }

        /// <summary>Gets the severity.</summary>
        public Severity Severity { get; private set; }

        /// <summary>Gets or sets the dialog format.</summary>
        public DialogFormat DialogFormat { get; set; }

        /// <summary>Gets or sets the module name.</summary>
        public string ModuleName { get; set; }

        /// <summary>Gets or sets the main module number.</summary>
        public int MainModuleNumber { get; set; }

        /// <summary>Gets or sets the sub module number.</summary>
        public int SubModuleNumber { get; set; }

        /// <summary>Gets or sets the message code.</summary>
        public int MessageCode { get; set; }

        /// <summary>Gets the parameters.</summary>
        public IList<OffSimMessageParameter> Parameters { get; private set; }

        /// <summary>Gets the child messages.</summary>
        public IList<ISubmittedMessage> ChildMessages { get; private set; }

        /// <summary>
        /// Adds a parameter.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="parameterType">The kind of the parameter.</param>
        /// <param name="linkInfo">The link the parameter points to, if any.</param>
        public void AddParameter(string value, ParameterType parameterType = ParameterType.Text, string linkInfo = null)
        {
            this.Parameters.Add(new OffSimMessageParameter(value, parameterType, linkInfo));
        }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderCore.Output
{
    /// <summary>
    /// The code generation log: writes its lines to a file when its settings ask for one.
    /// </summary>
    public class CodeGenerationLogger
    {
        /// <summary>The log file, or null when no file is written.</summary>
        private StreamWriter writer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeGenerationLogger"/> class.
        /// </summary>
        /// <param name="settings">The settings of the moment the log starts.</param>
        internal CodeGenerationLogger(ILoggingSettings settings)
        {
            if (settings.CreateLogFile)
            {
                this.writer = new StreamWriter(settings.LogFilePath);
            }
        }

        /// <summary>
        /// Writes one line into the log.
        /// </summary>
        /// <param name="line">The line.</param>
        public void WriteLine(string line)
        {
            this.writer?.WriteLine(line);
        }

        /// <summary>
        /// Closes the log file.
        /// </summary>
        internal void Close()
        {
            this.writer?.Dispose();
            this.writer = null;
        }
    }

    /// <summary>
    /// Starts and stops the process-wide logs.
    /// </summary>
    public static class LogManager
    {
        /// <summary>Gets the running code generation log, or null.</summary>
        public static CodeGenerationLogger CodeGenerationLog { get; private set; }

        /// <summary>Gets a value indicating whether a code generation log runs.</summary>
        public static bool HasCodeGenerationLog
        {
            get { return CodeGenerationLog != null; }
        }

        /// <summary>
        /// Starts the code generation log from the current code generation logging settings.
        /// </summary>
        /// <returns>The started log.</returns>
        public static CodeGenerationLogger StartCodeGenerationLog()
        {
            CodeGenerationLog = new CodeGenerationLogger(BuilderCore.Default.Preferences.CodeGenerationLogging);
            return CodeGenerationLog;
        }

        /// <summary>
        /// Stops a log.
        /// </summary>
        /// <param name="log">The log.</param>
        public static void StopLogger(CodeGenerationLogger log)
        {
            log.Close();
            if (log == CodeGenerationLog)
            {
                CodeGenerationLog = null;
            }
        }
    }
}
