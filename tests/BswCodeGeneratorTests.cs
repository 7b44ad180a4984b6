/*
 * xUnit tests that drive the static Generate*Code methods of the BSW code generator facade the way
 * a host would, each against its own random temporary directory. Each call fills the out fields
 * with code files, an A2L path and messages, and sends output lines to the host callback.
 * AssertGenerated checks these results and then clears the collected lines, so one test can run
 * several generations in a row. Other tests cover the message tree, a failing run, logging
 * settings during and after a run, controller access and AdapterMessage argument rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.CmnEcuConfigBaseServices.Messages;
using torneTec.Veos.Common.Components.CodeGenerationController;
using torneTec.Veos.Common.Libraries.BuilderCore;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.BuilderCore.Output;
using torneTec.Veos.Common.Libraries.BuilderTypes.Output;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Internal;
using Xunit;

// The facade keeps process-wide state, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Tests
{
    /// <summary>
    /// Calls the facade as the host does, each test with a fresh output directory.
    /// </summary>
    public sealed class BswCodeGeneratorTests : IDisposable
    {
        /// <summary>
        /// A new random name under the temp path; xUnit builds a new instance for each test, so no
        /// two tests share an output directory.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// Host output lines, one per written file as AssertGenerated expects; cleared after each
        /// check.
        /// </summary>
        private readonly List<string> lines = new List<string>();

        /// <summary>
        /// Overwritten by every generation call, so each assertion sees only the latest run.
        /// </summary>
        private string[] codeFiles;

        private string a2lFile;

        private IMessage[] messages;

        /// <summary>
        /// Deletes the output tree recursively; the existence check covers runs that never created
        /// the directory, such as the failing one that gets an empty path.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(this.dir))
            {
                Directory.Delete(this.dir, true);
            }
        }

        [Fact]
        public void ComAndPduRAreGeneratedWithEcuC()
        {
            // One EcuC instance serves both Com and PduR, and each module's files must name it as
            // their supporting module.
            var ecuC = new BswModule("EcuC");
            BswCodeGenerator.GenerateComCode(new BswModule("Com"), ecuC, this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            this.AssertGenerated("Com", "EcuC");
            BswCodeGenerator.GeneratePduRCode(new BswModule("PduR"), ecuC, this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            this.AssertGenerated("PduR", "EcuC");
        }

        [Fact]
        public void NvMEcuMAndDetAreGeneratedAlone()
        {
            // These overloads take no supporting module, so the generated text must read "none".
            BswCodeGenerator.GenerateNvMCode(new BswModule("NvM"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            this.AssertGenerated("NvM", "none");
            BswCodeGenerator.GenerateEcuMCode(new BswModule("EcuM"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            this.AssertGenerated("EcuM", "none");
            BswCodeGenerator.GenerateDetCode(new BswModule("Det"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            this.AssertGenerated("Det", "none");
        }

        [Fact]
        public void DemTakesNvMOnlyWhenGiven()
        {
            // The trailing NvM argument is optional; when it is omitted, the same Dem call lists
            // no supporting module.
            BswCodeGenerator.GenerateDemCode(new BswModule("Dem"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add, new BswModule("NvM"));
            this.AssertGenerated("Dem", "NvM");
            BswCodeGenerator.GenerateDemCode(new BswModule("Dem"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            this.AssertGenerated("Dem", "none");
        }

        [Fact]
        public void MessagesOfARunComeBackWithTheirChildren()
        {
            BswCodeGenerator.GenerateNvMCode(new BswModule("NvM"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);
            // Only the Com run's messages may come back: a single Info message naming Com, with
            // one child per code file in codeFiles order and no link info.
            BswCodeGenerator.GenerateComCode(new BswModule("Com"), new BswModule("EcuC"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages, this.lines.Add);

            var message = Assert.Single(this.messages);
            Assert.Equal(Severity.Info, message.Severity);
            Assert.Equal(DialogFormat.InformationOnly, message.DialogFormat);
            Assert.Equal("Com", Assert.Single(message.Parameters).Value);
            Assert.Equal(2, message.ChildMessageCount);
            var parameters = message.ChildMessages.Select(child => Assert.Single(child.Parameters)).ToArray();
            Assert.Equal(this.codeFiles, parameters.Select(parameter => parameter.Value));
            Assert.All(parameters, parameter => Assert.Null(parameter.LinkInfo));
        }

        [Fact]
        public void AFailingRunEndsWithTheErrorAndItsTrace()
        {
            // The host's output delegate must be the one installed again once the failed run
            // returns.
            BuilderCore.TextWriterDelegate hostOutput = this.lines.Add;
            BuilderCore.Default.OutputMethod = hostOutput;

            // An empty working directory makes the run fail. Both file outs stay null, and the
            // messages end with an error and then a trace message.
            BswCodeGenerator.GenerateDetCode(new BswModule("Det"), string.Empty, out this.codeFiles, out this.a2lFile, out this.messages, line => { });

            Assert.Null(this.codeFiles);
            Assert.Null(this.a2lFile);
            var error = this.messages[this.messages.Length - 2];
            var trace = this.messages[this.messages.Length - 1];
            Assert.Equal(new object[] { Severity.Error, DialogFormat.ErrorOnly, "BswCodeGenerator", 99, 1301, 2 },
                new object[] { error.Severity, error.DialogFormat, error.ModuleName, error.MainModuleNumber, error.SubModuleNumber, error.MessageCode });
            Assert.Contains("working directory", Assert.Single(error.Parameters).Value);
            Assert.Equal(new object[] { Severity.Trace, DialogFormat.InformationOnly, 3 }, new object[] { trace.Severity, trace.DialogFormat, trace.MessageCode });
            Assert.Same(hostOutput, BuilderCore.Default.OutputMethod);
        }

        [Fact]
        public void LoggingIsSetForTheRunAndRestoredAfterIt()
        {
            // These are process-wide preferences, so the test sets them as a host would and
            // restores CreateLogFile at the end.
            var settings = BuilderCore.Default.Preferences.CodeGenerationLogging;
            string hostPath = Path.Combine(this.dir, "host.log");
            settings.CreateLogFile = true;
            settings.LogFilePath = hostPath;
            settings.DisplayDetailLevel = VerbosityLevel.Detailed;
            settings.LogFileDetailLevel = VerbosityLevel.Detailed;
            var seen = new List<object[]>();

            // The callback records the settings in force during the run: logging off, with the
            // path derived from the module name, here dir/EcuM.codegen.log.
            BswCodeGenerator.GenerateEcuMCode(new BswModule("EcuM"), this.dir, out this.codeFiles, out this.a2lFile, out this.messages,
                line => seen.Add(new object[] { settings.CreateLogFile, settings.LogFilePath }));

            Assert.Equal(new object[] { false, Path.Combine(this.dir, "EcuM.codegen.log") }, seen.First());
            // After the run, every host value is back and no code generation log remains open.
            Assert.Equal(new object[] { true, hostPath, VerbosityLevel.Detailed, VerbosityLevel.Detailed },
                new object[] { settings.CreateLogFile, settings.LogFilePath, settings.DisplayDetailLevel, settings.LogFileDetailLevel });
            Assert.False(LogManager.HasCodeGenerationLog);
            settings.CreateLogFile = false;
        }

        [Fact]
        public void ControllerAccessIsOneInstanceWithTheContainersController()
        {
            var access = CodeGenerationControllerAccess.GetInstance();

            // GetInstance must return the same instance on every call.
            Assert.Same(access, CodeGenerationControllerAccess.GetInstance());
            Assert.IsType<CodeGenerationControllerComponent>(access.Controller);
            Assert.Empty(access.GetInitializationFailures());
        }

        [Fact]
        public void AdapterMessageRules()
        {
            Assert.Throws<ArgumentNullException>(() => new AdapterMessage(null));
            // A message without parameters gives null Parameters, not an empty set.
            Assert.Null(new AdapterMessage(new RawBuilderMessage(Libraries.VeosTypes.Severity.Info)).Parameters);
        }

        private void AssertGenerated(string module, string supportingModules)
        {
            // Exactly two code files, module.c then module.h, in that order.
            Assert.Equal(new[] { module + ".c", module + ".h" }, this.codeFiles.Select(Path.GetFileName));
            Assert.All(this.codeFiles, file => Assert.Contains("Module " + module + ", supporting modules: " + supportingModules, File.ReadAllText(file)));
            Assert.Equal(Path.Combine(this.dir, module + ".a2l"), this.a2lFile);
            Assert.True(File.Exists(this.a2lFile));
            // Each output line, cut from where the directory path starts, must match the code
            // files and then the A2L file, for example dir/Com.c, dir/Com.h, dir/Com.a2l. A line
            // without the path gives IndexOf -1, so Substring throws and the test fails.
            Assert.Equal(this.codeFiles.Append(this.a2lFile), this.lines.Select(line => line.Substring(line.IndexOf(this.dir))));
            this.lines.Clear();
        }
    }
}
