// Stand-in for the VEOS builder types (torneTec.Veos.Common.Libraries.BuilderTypes): submitted
// messages, logging settings and code file descriptors.
using System.Collections.Generic;
using torneTec.Veos.Common.Libraries.BuilderTypes.Output;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Libraries.BuilderTypes.Messages
{
    /// <summary>
    /// A message submitted to the message forwarder, with its child messages.
    /// </summary>
    public interface ISubmittedMessage : IOffSimRawMessage
    {
        IList<ISubmittedMessage> ChildMessages { get; }
    }

    /// <summary>
    /// The context in which messages are submitted.
    /// </summary>
    public enum MessageContextKind
    {
        CodeGeneration
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderTypes.Output
{
    /// <summary>
    /// Detail level of logged output.
    /// </summary>
    public enum VerbosityLevel
    {
        Normal,
        Detailed
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderTypes.Preferences
{
    /// <summary>
    /// Settings of a log.
    /// </summary>
    public interface ILoggingSettings
    {
        bool CreateLogFile { get; set; }

        string LogFilePath { get; set; }

        VerbosityLevel DisplayDetailLevel { get; set; }

        VerbosityLevel LogFileDetailLevel { get; set; }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderTypes.IO
{
    /// <summary>
    /// A file written by the code generation.
    /// </summary>
    public interface ICodeFileDescriptor
    {
        string FullPath { get; }
    }
}
