using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.CmnEcuConfigBaseServices.Messages;
using torneTec.Veos.Common.Libraries.BuilderCore;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Interfaces;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Messages;
using torneTec.Veos.Common.Components;
using torneTec.Veos.Common.Components.CodeGenerationController;
using torneTec.Veos.Common.Components.CodeGenerationController.Exceptions;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Internal;
using torneTec.Veos.Common.Libraries.BuilderTypes.Messages;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator
{
    /// <summary>
    /// Facade class accessing all components of VeosCore that are relevant to execute a code generation based on an Ecuc set.
    /// </summary>
    public static class BswCodeGenerator
    {
        #region Private Fields
        /// <summary>List containing all BuilderMessages occured during Code generation.</summary>
        private static readonly List<IMessage> messagesList = new List<IMessage>();

        /// <summary>Indicates whether the facade class was already initialized.</summary>
        private static bool initialized = false;

        /// <summary>Synchronization root instance, used during initialization.</summary>
        private static readonly object syncroot = new object();
        #endregion

        /// <summary>
        /// Gets or sets the code generation arranger, which instantiates the code generation plugin that can be used.
        /// </summary>
        public static ICodeGenerationArranger CodeGenerationArranger { get; set; }

        /// <summary>
        /// Delegate method called when the message context changes.
        /// </summary>
        /// <param name="sender">The sender of the message.</param>
        /// <param name="messagecontext">The context in which the message was sent.</param>
        private static void MessageForwarderMessageContextChanged(object sender, MessageContextKind messagecontext)
        {
        }
        
        /// <summary>
        /// Delegate method used to append messages to the code generation result.
        /// </summary>
        /// <param name="sender">The sender of the message.</param>
        /// <param name="messageTree">The message, which will be added to the code generation result.</param>
        private static void MessageForwarderMessageSubmitted(object sender,
            ISubmittedMessage messageTree)
        {
            // The adapter copies only the direct children of the submitted message, so any
            // grandchildren are not carried into the result.
            var adapter = new AdapterMessage(messageTree);
            
            // Child adapters are added in the same order as the submitted children, and each one
            // is built with no children of its own.
            foreach (var childMessage in messageTree.ChildMessages)
            {
                adapter.AddChildMessage(new AdapterMessage(childMessage));
            }

            // This handler is subscribed once for the whole process and writes into the shared
            // list, so only the messages from the call in progress are returned, because Generate
            // clears the list before each run.
            messagesList.Add(adapter);
        }

        /// <summary>
        /// Starts the Com Code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="comModule">
        /// The com module which should be transformed into C-Code
        /// </param>
        /// <param name="ecuCModule">
        /// The EcuC doesn't containe any code, only the contained runnables, hence only its code types are interesting.
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        public static void GenerateComCode(ICom comModule,
            IEcuC ecuCModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output)
        {
            // The EcuC module is passed as an additional module, so it is appended as a dependency
            // rather than as the main module whose code is generated.
            Generate(comModule, workingDir, out codeFiles, out a2lFile, out messages, output, new IModule[] { ecuCModule });
        }

        /// <summary>
        /// Starts the PduR Code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="pduModule">
        /// The pdu module which should be transformed into C-Code
        /// </param>
        /// <param name="ecuCModule">
        /// The EcuC doesn't contain any code, only the contained runnables, hence only its code types are interesting.
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        public static void GeneratePduRCode(IPduR pduModule,
            IEcuC ecuCModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output)
        {
            // The EcuC module is appended only as a dependency. If it is null, Generate skips it.
            Generate(pduModule,
                workingDir,
                out codeFiles,
                out a2lFile,
                out messages,
                output, new IModule[] { ecuCModule });
        }

        /// <summary>
        /// Starts the NvM Code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="nvmModule">
        /// The NvM module which should be transformed into C-Code
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        public static void GenerateNvMCode(INvM nvmModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output)
        {
            // NvM is generated on its own, with no additional modules.
            Generate(nvmModule, workingDir, out codeFiles, out a2lFile, out messages, output);
        }

        /// <summary>
        /// Starts the EcuM Code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="ecuMModule">
        /// The EcuM module which should be transformed into C-Code
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        public static void GenerateEcuMCode(IEcuM ecuMModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output)
        {
            Generate(ecuMModule,
                workingDir,
                out codeFiles,
                out a2lFile,
                out messages,
                output);
        }

        /// <summary>
        /// Starts the Dem Code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="demModule">
        /// The Dem module which should be transformed into C-Code
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        /// <param name="nvMModule">
        /// The NvM module which is added to the code generation.
        /// </param>
        public static void GenerateDemCode(IDem demModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output,
            INvM nvMModule = null )
        {
            // A null NvM module still reaches Generate as a one-element params array, and Generate
            // skips the null entry there.
            Generate(demModule,
                workingDir,
                out codeFiles,
                out a2lFile,
                out messages,
                output,
                nvMModule);
        }

        /// <summary>
        /// Starts the Det Code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="detModule">
        /// The Det module which should be transformed into C-Code
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        public static void GenerateDetCode(IDet detModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output)
        {
            Generate(detModule,
                workingDir,
                out codeFiles,
                out a2lFile,
                out messages,
                output);
        }

        /// <summary>
        /// Adds an exception message to the result list
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>Returns the message list containing the exception message.</returns>
        private static IMessage[] AddExceptionMessage(Exception exception)
        {
            // The error message and the trace message are appended after any messages already
            // collected, so the caller gets the messages reported before the failure as well as
            // the failure itself.
            var exceptionMessage = new CodeGeneratorExceptionMessage(exception.Message);
            var exceptionTraceMessage
                = new CodeGeneratorExceptionTraceMessage(exception.StackTrace);
            messagesList.Add(new AdapterMessage(exceptionMessage));
            messagesList.Add(new AdapterMessage(exceptionTraceMessage));
            // The list is copied into an array, so the result does not change when the shared list
            // is cleared by a later run.
            return messagesList.ToArray();
        }

        /// <summary>
        /// Starts the code generation and returns the output files in the file system.
        /// </summary>
        /// <param name="mainModule">
        /// The module which should be transformed into C-Code
        /// </param>
        /// <param name="workingDir">
        /// The output directory where the code generation generates the C-Code.
        /// </param>
        /// <param name="codeFiles">
        /// Out parameter containing the filenames of all source code files.
        /// </param>
        /// <param name="a2lFile">
        /// Out parameter containing the a2l file.
        /// </param>
        /// <param name="messages">Out parameter containing the messages</param>
        /// <param name="output">The output method for the codegeneration messages.</param>
        /// <param name="additionalModules">
        /// The modules which should be transformed into C-Code as arpackages within the mainModule tree.
        /// </param>
        private static void Generate(IModule mainModule,
            string workingDir,
            out string[] codeFiles,
            out string a2lFile,
            out IMessage[] messages,
            Action<string> output,
            params IModule[] additionalModules)
        {
            // The message list, the output method and the logging settings are all process-wide,
            // so only one generation may run at a time.
            lock (syncroot)
            {
                // Messages left over from a previous run must be discarded before any new handler
                // output arrives.
                messagesList.Clear();
                // The caller's output method replaces the global one only for this run. The
                // previous one is saved so that the finally block can restore it.
                BuilderCore.TextWriterDelegate currentOutputMethod = BuilderCore.Default.OutputMethod;

                BuilderCore.Default.OutputMethod = output.Invoke;

                try
                {
                    // Logging is set up before Initialize, so messages reported while the
                    // controller initializes are covered by the module's log settings.
                    CodeLoggingController.Instance.SetupModule(mainModule.GetName(), workingDir);
                    Initialize();
                    // The main module is appended with false and the dependencies with true. The
                    // flag marks whether a module only supports the main one.
                    CodeGenerationArranger.AppendModuleConfiguration(mainModule, false);

                    // Params arrays are null when the caller passes an explicit null, and null
                    // entries are skipped one by one.
                    if (additionalModules != null && additionalModules.LongLength > 0)
                    {
                        foreach (IModule module in additionalModules)
                        {
                            if (module != null)
                            {
                                CodeGenerationArranger.AppendModuleConfiguration(module, true);
                            }
                        }
                    }
                    CodeGenerationArranger.GenericImplementationBehaviorSetting =
                        Components.CodeGenerationController.Enumerations.GenericImplementationLocation.GenerateNonGenericImplementation;

                    var results = CodeGenerationArranger.StartCodeGeneration(workingDir);

                    if (results != null)
                    {
                        // Only the first result is used. If StartCodeGeneration returns an empty
                        // sequence, First throws, and the general catch turns that into an error
                        // message.
                        var result = results.First();
                        // The variable description file is taken as the A2L output.
                        a2lFile = result.VariableDescriptionFile.FullPath;
                        // Messages are copied only after generation has finished, so every message
                        // that was submitted during the run is included.
                        messages = messagesList.ToArray();
                        codeFiles = result.CodeFiles.Select(
                            (ICodeFileDescriptor codeFileDescriptor)
                            => codeFileDescriptor.FullPath).ToArray();
                    }
                    else
                    {
                        // A null result is reported in the same way as a thrown exception, so
                        // every caller sees one uniform failure shape with null file outputs.
                        messages = AddExceptionMessage(new Exception("Invalid result"));
                        codeFiles = null;
                        a2lFile = null;
                    }
                }
                catch (CodeGenerationControllerException codeGenerationControllerException)
                {
                    // This catch does the same as the general one below.
                    messages = AddExceptionMessage(codeGenerationControllerException);
                    codeFiles = null;
                    a2lFile = null;
                }
                catch (Exception exception)
                {
                    messages = AddExceptionMessage(exception);
                    codeFiles = null;
                    a2lFile = null;
                }
                finally
                {
                    // The global output method and the saved logging settings are restored even on
                    // failure, so later builder output does not go to a stale caller delegate.
                    BuilderCore.Default.OutputMethod = currentOutputMethod;
                    CodeLoggingController.Instance.StopLogging(true);
                }
            }
        }

        /// <summary>
        /// Registers the message handlers and creates the code generation arranger.
        /// </summary>
        private static void Initialize()
        {
            // Set syncroot to have the possibility of thread safety.
            lock (syncroot)
            {
                // The handlers are subscribed only once. Subscribing again would add every message
                // several times.
                if (!initialized)
                {
                    BuilderCore.Default.MessageForwarder.MessageSubmitted
                        += MessageForwarderMessageSubmitted;
                    BuilderCore.Default.MessageForwarder.MessageContextChanged
                        += MessageForwarderMessageContextChanged;

                    initialized = true;
                }

                ICodeGenerationControllerAccess controllerAccess = null;
                try
                {
                    controllerAccess = CodeGenerationControllerAccess.GetInstance();

                    ICodeGenerationController controller = controllerAccess.Controller;
                    // Reset the codegenerators to not reuse old generator instances
                    controller.ResetCodeGenerators();

                    // A new arranger is created on every call, after the controller has been
                    // reset, so no configuration from an earlier module stays behind.
                    CodeGenerationArranger = controller.CreateNeutralCodeGenerator();
                }
                catch (Exception)
                {
                    // If GetInstance itself throws, controllerAccess is still null and there are
                    // no initialization messages to attach. Otherwise the controller's init
                    // failures are added before the exception is passed on.
                    if (controllerAccess != null)
                    {
                        foreach (var message in controllerAccess.GetInitializationFailures())
                        {
                            messagesList.Add(new AdapterMessage(message));
                        }
                    }

                    // The rethrow keeps the original stack trace. Generate catches the exception
                    // and appends it after these init messages.
                    throw;
                }
            }
        }
    }
}
