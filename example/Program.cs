// Example host: plays the part of the configuration tool that loads the plug-in. It makes the
// modules with the plain module class of stubs/ and calls the facade as that tool does.
using System;
using System.Linq;
using torneTec.CmnEcuConfigBaseServices;
using torneTec.CmnEcuConfigBaseServices.Messages;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Example
{
    /// <summary>
    /// Generates the code of one module: Program Module OutputDir [Dependency].
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Runs the code generation of the module named on the command line.
        /// </summary>
        /// <param name="args">The module, the output directory and the optional dependency.</param>
        /// <returns>0 when code files came back, 1 when none did, 2 for a wrong command line.</returns>
        private static int Main(string[] args)
        {
            string[] modules = { "Com", "PduR", "NvM", "EcuM", "Dem", "Det" };
            if (args.Length < 2 || !modules.Contains(args[0]))
            {
                Console.Error.WriteLine("usage: example <Com|PduR|NvM|EcuM|Dem|Det> <outputDir> [<Dependency>]");
                return 2;
            }

            var module = new BswModule(args[0]);
            var dependency = args.Length > 2 ? new BswModule(args[2]) : null;
            string dir = args[1];
            string[] codeFiles;
            string a2lFile;
            IMessage[] messages;
            Action<string> output = Console.WriteLine;
            switch (args[0])
            {
                case "Com":
                    BswCodeGenerator.GenerateComCode(module, dependency, dir, out codeFiles, out a2lFile, out messages, output);
                    break;
                case "PduR":
                    BswCodeGenerator.GeneratePduRCode(module, dependency, dir, out codeFiles, out a2lFile, out messages, output);
                    break;
                case "NvM":
                    BswCodeGenerator.GenerateNvMCode(module, dir, out codeFiles, out a2lFile, out messages, output);
                    break;
                case "EcuM":
                    BswCodeGenerator.GenerateEcuMCode(module, dir, out codeFiles, out a2lFile, out messages, output);
                    break;
                case "Dem":
                    BswCodeGenerator.GenerateDemCode(module, dir, out codeFiles, out a2lFile, out messages, output, dependency);
                    break;
                default:
                    BswCodeGenerator.GenerateDetCode(module, dir, out codeFiles, out a2lFile, out messages, output);
                    break;
            }

            foreach (var codeFile in codeFiles ?? new string[0])
            {
                Console.WriteLine("Code file: " + codeFile);
            }

            if (a2lFile != null)
            {
                Console.WriteLine("A2L file: " + a2lFile);
            }

            foreach (var message in messages)
            {
                Print(message, string.Empty);
            }

            if (codeFiles == null || codeFiles.Length == 0)
            {
                Console.WriteLine("No code files were generated.");
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Prints a message and, indented under it, its child messages.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="indent">The indentation of the message.</param>
        private static void Print(IMessage message, string indent)
        {
            var parameters = message.Parameters ?? new IParameterListItem[0];
            Console.WriteLine("{0}{1} {2} {3}: {4}", indent, message.Severity, message.ModuleName, message.MessageCode,
                string.Join(" | ", parameters.Select(parameter => parameter.Value)));
            foreach (var child in message.ChildMessages)
            {
                Print(child, indent + "  ");
            }
        }
    }
}
