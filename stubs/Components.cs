// Stand-in for the VEOS code generation components (torneTec.Veos.Common.Components) and their
// component container (torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation). The real code
// generator is not rebuilt: this one writes a plain C source, header and A2L file computed from the
// modules it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.Veos.Common.Components.CodeGenerationController;
using torneTec.Veos.Common.Components.CodeGenerationController.Enumerations;
using torneTec.Veos.Common.Components.CodeGenerationController.Exceptions;
using torneTec.Veos.Common.Libraries.BuilderCore;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.BuilderCore.Output;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Components
{
    /// <summary>
    /// The code generation controller component.
    /// </summary>
    public interface ICodeGenerationController
    {
        void ResetCodeGenerators();

        ICodeGenerationArranger CreateNeutralCodeGenerator();
    }

    /// <summary>
    /// Collects the modules of one code generation and runs it.
    /// </summary>
    public interface ICodeGenerationArranger
    {
        GenericImplementationLocation GenericImplementationBehaviorSetting { get; set; }

        void AppendModuleConfiguration(IModule module, bool supportingModule);

        IEnumerable<CodeGenerationResult> StartCodeGeneration(string workingDir);
    }
}

namespace torneTec.Veos.Common.Components.CodeGenerationController.Enumerations
{
    /// <summary>
    /// Where the generic implementation of a module comes from.
    /// </summary>
    public enum GenericImplementationLocation
    {
        GenerateNonGenericImplementation
    }
}

namespace torneTec.Veos.Common.Components.CodeGenerationController.Exceptions
{
    /// <summary>
    /// Thrown when a code generation cannot run.
    /// </summary>
    public class CodeGenerationControllerException : OffSimBaseException
    {
        /// <summary>Initializes a new instance with a message.</summary>
        /// <param name="message">The error message.</param>
        public CodeGenerationControllerException(string message)
            : base(message)
        {
        }
    }
}

namespace torneTec.Veos.Common.Components.CodeGenerationController
{
    /// <summary>
    /// The stand-in code generation controller.
    /// </summary>
    public class CodeGenerationControllerComponent : ICodeGenerationController
    {
        /// <summary>
        /// Resets the code generators. The stand-in keeps none: every arranger it hands out is new.
        /// </summary>
        public void ResetCodeGenerators()
        {
        }

        /// <summary>
        /// Creates a new arranger with no modules.
        /// </summary>
        /// <returns>The arranger.</returns>
        public ICodeGenerationArranger CreateNeutralCodeGenerator()
        {
            return new NeutralCodeGenerator();
        }
    }

    /// <summary>
    /// The stand-in code generator: writes the C source, header and A2L file of its main module.
    /// </summary>
    public class NeutralCodeGenerator : ICodeGenerationArranger
    {
        /// <summary>The modules that only support the main one.</summary>
        private readonly List<IModule> supportingModules = new List<IModule>();

        /// <summary>The module whose code is generated.</summary>
        private IModule mainModule;

        /// <summary>Gets or sets where the generic implementation comes from.</summary>
        public GenericImplementationLocation GenericImplementationBehaviorSetting { get; set; }

        /// <summary>
        /// Appends a module to the code generation.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="supportingModule">Whether the module only supports the main one.</param>
        public void AppendModuleConfiguration(IModule module, bool supportingModule)
        {
            if (supportingModule)
            {
                this.supportingModules.Add(module);
            }
            else
            {
                this.mainModule = module;
            }
        }

        /// <summary>
        /// Generates the files of the main module into the working directory.
        /// </summary>
        /// <param name="workingDir">The output directory.</param>
        /// <returns>One result with the code files and the A2L file.</returns>
        public IEnumerable<CodeGenerationResult> StartCodeGeneration(string workingDir)
        {
            if (string.IsNullOrEmpty(workingDir))
            {
                throw new CodeGenerationControllerException("The working directory of the code generation is empty.");
            }

            var log = LogManager.StartCodeGenerationLog();
            Directory.CreateDirectory(workingDir);
            string name = this.mainModule.GetName();
            string supporting = string.Join(", ", this.supportingModules.Select(module => module.GetName()));
            string comment = string.Format(
                "/* Module {0}, supporting modules: {1} */\n", name, supporting.Length > 0 ? supporting : "none");
            string guard = name.ToUpperInvariant() + "_H";
            string basePath = Path.Combine(workingDir, name);
            var codeFiles = new[] { new CodeFileDescriptor(basePath + ".c"), new CodeFileDescriptor(basePath + ".h") };
            var a2lFile = new CodeFileDescriptor(basePath + ".a2l");
            Write(log, codeFiles[0], comment + "#include \"" + name + ".h\"\n");
            Write(log, codeFiles[1], "#ifndef " + guard + "\n#define " + guard + "\n" + comment + "#endif\n");
            Write(log, a2lFile, "ASAP2_VERSION 1 71\n/begin PROJECT " + name + " \"\"\n/end PROJECT\n");

            var message = NewInfoMessage(1);
            message.AddParameter(name);
            foreach (var codeFile in codeFiles)
            {
                var child = NewInfoMessage(2);
                child.AddParameter(codeFile.FullPath, ParameterType.FileLocator, codeFile.FullPath);
                message.ChildMessages.Add(child);
            }

            BuilderCore.Default.MessageForwarder.Submit(message);
            return new[] { new CodeGenerationResult(codeFiles, a2lFile) };
        }

        /// <summary>
        /// Writes one file and reports it to the output method and the log.
        /// </summary>
        /// <param name="log">The code generation log.</param>
        /// <param name="file">The file.</param>
        /// <param name="text">The file's text.</param>
        private static void Write(CodeGenerationLogger log, CodeFileDescriptor file, string text)
        {
            File.WriteAllText(file.FullPath, text);
            string line = "Generated " + file.FullPath;
            BuilderCore.Default.OutputMethod?.Invoke(line);
            log.WriteLine(line);
        }

        /// <summary>
        /// Creates an info message of the code generator.
        /// </summary>
        /// <param name="messageCode">The message code.</param>
        /// <returns>The message.</returns>
        private static RawBuilderMessage NewInfoMessage(int messageCode)
        {
            return new RawBuilderMessage(Severity.Info)
            {
                ModuleName = "CodeGenerationController",
                MainModuleNumber = 20,
                SubModuleNumber = 1,
                MessageCode = messageCode,
                DialogFormat = DialogFormat.InformationOnly
            };
        }
    }

    /// <summary>
    /// A file written by the code generation.
    /// </summary>
    public class CodeFileDescriptor : ICodeFileDescriptor
    {
        /// <summary>Initializes a new instance for a path.</summary>
        /// <param name="fullPath">The file's path.</param>
        public CodeFileDescriptor(string fullPath)
        {
            this.FullPath = fullPath;
        }

        /// <summary>Gets the file's path.</summary>
        public string FullPath { get; private set; }
    }

    /// <summary>
    /// The files of one code generation.
    /// </summary>
    public class CodeGenerationResult
    {
        /// <summary>Initializes a new instance.</summary>
        /// <param name="codeFiles">The code files.</param>
        /// <param name="variableDescriptionFile">The A2L file.</param>
        public CodeGenerationResult(IEnumerable<ICodeFileDescriptor> codeFiles, ICodeFileDescriptor variableDescriptionFile)
        {
            this.CodeFiles = codeFiles;
            this.VariableDescriptionFile = variableDescriptionFile;
        }

        /// <summary>Gets the code files.</summary>
        public IEnumerable<ICodeFileDescriptor> CodeFiles { get; private set; }

        /// <summary>Gets the A2L file.</summary>
        public ICodeFileDescriptor VariableDescriptionFile { get; private set; }
    }
}

namespace torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation
{
    /// <summary>
    /// Creates the components of this process.
    /// </summary>
    public class ComponentContainer
    {
        /// <summary>Gets the process-wide container.</summary>
        public static ComponentContainer Default { get; } = new ComponentContainer();

        /// <summary>
        /// Creates the component class that implements <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The component's interface.</typeparam>
        /// <param name="messages">Receives the messages of a failed initiation.</param>
        /// <param name="throwOnFailure">Whether a failed initiation throws rather than returns null.</param>
        /// <returns>The component, or null when none implements the interface.</returns>
        public T InitiateLifeCycleForComponent<T>(IList<IOffSimRawMessage> messages, bool throwOnFailure)
            where T : class
        {
            var componentType = typeof(ComponentContainer).Assembly.GetTypes().FirstOrDefault(
                type => type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type));
            if (componentType != null)
            {
                return (T)Activator.CreateInstance(componentType);
            }

            string text = "No component implements " + typeof(T).FullName + ".";
            var message = new RawBuilderMessage(Severity.Error) { ModuleName = "ComponentContainer", DialogFormat = DialogFormat.ErrorOnly };
            message.AddParameter(text);
            messages.Add(message);
            if (throwOnFailure)
            {
                throw new OffSimBaseException(text);
            }

            return null;
        }
    }
}
