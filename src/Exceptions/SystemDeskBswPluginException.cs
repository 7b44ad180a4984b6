using System;
using System.Runtime.Serialization;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions
{
    /// <summary>
    /// This exception is used if an error within the
    /// torneTec.Veos.Common.Plugins.BswCodeGenerator occurs.
    /// </summary>
    public class SystemDeskBswPluginException : OffSimBaseException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions.SystemDeskBswPluginException" />
        /// class.
        /// This constructor represents the
        /// Default constructor. This means all default values of system exceptions will be
        /// used.
        /// </summary>
        public SystemDeskBswPluginException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions.SystemDeskBswPluginException" />
        /// class.
        /// </summary>
        /// <param name="message">public readonly exception message.</param>
        public SystemDeskBswPluginException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions.SystemDeskBswPluginException" />
        /// class.
        /// This constructor allows the exception to wrap
        /// another inner exception if exception message differs to the one thrown
        /// ba a deeper layer of the system.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">
        /// the exception instance of another exceptions
        /// type that should be wrapped by this exception.
        /// </param>
        public SystemDeskBswPluginException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="torneTec.Veos.Common.Plugins.BswCodeGenerator.Exceptions.SystemDeskBswPluginException" />
        /// class.
        /// This
        /// constructor is necessary to be able to serialize this exception.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected SystemDeskBswPluginException(SerializationInfo info,
        StreamingContext context) : base(info, context)
        {
        }
    }
}
