using System.Collections.Generic;
using torneTec.Veos.Common.Components;
using torneTec.Veos.Common.Libraries.VeosCore.ComponentFoundation;
using torneTec.Veos.Common.Libraries.VeosTypes;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions;
using torneTec.Veos.Common.Plugins.BswCodeGenerator.Interfaces;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Internal
{
    /// <summary>
    /// Instance to acquire the code generation controller of VeosCore.
    /// </summary>
    public class CodeGenerationControllerAccess : ICodeGenerationControllerAccess
    {
        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static CodeGenerationControllerAccess instance;

        /// <summary>
        /// Holds all messages reporting problems significant to the code
        /// generation controller component initiation.
        /// </summary>
        private readonly IList<IOffSimRawMessage> initMessages;

        /// <summary>
        /// Private constructor to hide the implicit public one. Only for
        /// internal usage needed.
        /// </summary>
        private CodeGenerationControllerAccess()
        {
            // The list must exist before the component's life cycle starts, because the container
            // writes its initialization messages into it.
            this.initMessages = new List<IOffSimRawMessage>();
            this.Controller =
                ComponentContainer.Default
                .InitiateLifeCycleForComponent<ICodeGenerationController>(
                    this.initMessages, false);
        }

        /// <summary>
        /// Gets or sets the code generation controller of VeosCore for the code generation.
        /// </summary>
        /// <value>The code generation controller.</value>
        public ICodeGenerationController Controller { get; set; }

        /// <summary>
        /// Gets the resulting initialization messages if any.
        /// </summary>
        /// <returns>Collection of the initialization messages.</returns>
        public IEnumerable<IOffSimRawMessage> GetInitializationFailures()
        {
            // This returns the live list, not a copy.
            return this.initMessages;
        }

        /// <summary>
        /// Retrieves the singleton instance.
        /// </summary>
        /// <returns>The instance of CodeGenerationControllerAccess</returns>
        public static CodeGenerationControllerAccess GetInstance()
        {
            // Once an instance is stored it is returned without locking. The null test is repeated
            // inside the lock, so two callers that race construct only one instance.
            if (instance == null)
            {
                lock (syncLock)
                {
                    // If the constructor throws, instance stays null and the next call tries the
                    // construction again.
                    if (instance == null)
                    {
                        instance = new CodeGenerationControllerAccess();
                    }

                    if (instance == null)
                    {
                        throw new SystemDeskBswPluginException("Initialization Failed");
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Sync lock for thread-safe initialization.
        /// </summary>
        private static object syncLock = new object();
    }
}
