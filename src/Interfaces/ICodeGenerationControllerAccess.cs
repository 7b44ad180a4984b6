/*
 * Exposes a code generation controller and the messages gathered while initiating it, which are
 * reported when setup fails.
 */
using System.Collections.Generic;
using torneTec.Veos.Common.Components;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Interfaces
{
    public interface ICodeGenerationControllerAccess
    {
        ICodeGenerationController Controller { get; set; }
        IEnumerable<IOffSimRawMessage> GetInitializationFailures();
    }
}
