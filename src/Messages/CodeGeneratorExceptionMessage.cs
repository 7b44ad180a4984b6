/*
 * Defines two builder messages for a caught exception: an error carrying its text and a trace
 * carrying its stack trace.
 */
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Messages
{
    public class CodeGeneratorExceptionMessage : RawBuilderMessage
    {
        public CodeGeneratorExceptionMessage(string messageText)
            : base(Severity.Error)
        {
            this.ModuleName = "BswCodeGenerator";
            this.MainModuleNumber = 99;
            this.SubModuleNumber = 1301;
            // The error and the trace share module numbers 99 and 1301, so only the message code
            // and the severity tell them apart.
            this.MessageCode = 2;
            this.DialogFormat = DialogFormat.ErrorOnly;
            // The exception text becomes the only parameter, which the adapter copies into its own
            // parameter list.
            this.AddParameter(messageText);
        }
    }

    public class CodeGeneratorExceptionTraceMessage : RawBuilderMessage
    {
        public CodeGeneratorExceptionTraceMessage(string stackTrace)
            : base(Severity.Trace)
        {
            this.ModuleName = "BswCodeGenerator";
            this.MainModuleNumber = 99;
            this.SubModuleNumber = 1301;
            this.MessageCode = 3;
            this.DialogFormat = DialogFormat.InformationOnly;
            this.AddParameter(stackTrace);
        }
    }
}
