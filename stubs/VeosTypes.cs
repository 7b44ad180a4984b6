// Stand-in for the VEOS types library (torneTec.Veos.Common.Libraries.VeosTypes): the raw message
// contract and the base exception that the plug-in and the other stand-ins use.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace torneTec.Veos.Common.Libraries.VeosTypes
{
    /// <summary>
    /// Severity of a raw message.
    /// </summary>
    public enum Severity
    {
        Error,
        Info,
        Trace
    }

    /// <summary>
    /// How a message is presented in a dialog.
    /// </summary>
    public enum DialogFormat
    {
        ErrorOnly,
        InformationOnly
    }

    /// <summary>
    /// Kind of a message parameter.
    /// </summary>
    public enum ParameterType
    {
        Text,
        FileLocator
    }

    /// <summary>
    /// One parameter of a raw message.
    /// </summary>
    public class OffSimMessageParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OffSimMessageParameter"/> class.
        /// </summary>
        /// <param name="value">The parameter's value.</param>
        /// <param name="parameterType">The kind of the parameter.</param>
        /// <param name="linkInfo">The link the parameter points to, if any.</param>
        public OffSimMessageParameter(string value, ParameterType parameterType, string linkInfo)
        {
            this.Value = value;
            this.ParameterType = parameterType;
            this.LinkInfo = linkInfo;
        }

        /// <summary>Gets the kind of the parameter.</summary>
        public ParameterType ParameterType { get; private set; }

        /// <summary>Gets the value.</summary>
        public string Value { get; private set; }

        /// <summary>Gets the link the parameter points to.</summary>
        public string LinkInfo { get; private set; }
    }

    /// <summary>
    /// A message as the VEOS components report it.
    /// </summary>
    public interface IOffSimRawMessage
    {
        Severity Severity { get; }

        DialogFormat DialogFormat { get; }

        string ModuleName { get; }

        int MainModuleNumber { get; }

        int SubModuleNumber { get; }

        int MessageCode { get; }

        IList<OffSimMessageParameter> Parameters { get; }
    }

    /// <summary>
    /// Base class of the exceptions of the VEOS components.
    /// </summary>
    public class OffSimBaseException : Exception
    {
        /// <summary>Initializes a new instance with default values.</summary>
        public OffSimBaseException()
        {
        }

        /// <summary>Initializes a new instance with a message.</summary>
        /// <param name="message">The error message.</param>
        public OffSimBaseException(string message)
            : base(message)
        {
        }

        /// <summary>Initializes a new instance that wraps another exception.</summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public OffSimBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>Initializes a new instance from serialized data.</summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected OffSimBaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
