// Stand-in for the ECU configuration base services (torneTec.CmnEcuConfigBaseServices): the module
// interfaces that the host hands in, one plain module class to make them with, and the message
// contract that the plug-in returns to the host.
using System.Collections.Generic;

namespace torneTec.CmnEcuConfigBaseServices
{
    /// <summary>
    /// A module of the ECU configuration.
    /// </summary>
    public interface IModule
    {
        string GetName();
    }

    /// <summary>The Com module.</summary>
    public interface ICom : IModule
    {
    }

    /// <summary>The EcuC module.</summary>
    public interface IEcuC : IModule
    {
    }

    /// <summary>The PduR module.</summary>
    public interface IPduR : IModule
    {
    }

    /// <summary>The NvM module.</summary>
    public interface INvM : IModule
    {
    }

    /// <summary>The EcuM module.</summary>
    public interface IEcuM : IModule
    {
    }

    /// <summary>The Dem module.</summary>
    public interface IDem : IModule
    {
    }

    /// <summary>The Det module.</summary>
    public interface IDet : IModule
    {
    }

    /// <summary>
    /// A plain module of the ECU configuration, known by its short name ("Com", "EcuC", ...).
    /// </summary>
    public class BswModule : ICom, IEcuC, IPduR, INvM, IEcuM, IDem, IDet
    {
        /// <summary>The short name of the module.</summary>
        private readonly string shortName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BswModule"/> class.
        /// </summary>
        /// <param name="shortName">The short name of the module.</param>
        public BswModule(string shortName)
        {
            this.shortName = shortName;
        }

        /// <summary>
        /// Gets the short name of the module.
        /// </summary>
        /// <returns>The short name.</returns>
        public string GetName()
        {
            return this.shortName;
        }
    }
}

namespace torneTec.CmnEcuConfigBaseServices.Messages
{
    /// <summary>
    /// Severity of a message.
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
    /// One parameter of a message.
    /// </summary>
    public interface IParameterListItem
    {
        string Value { get; }

        string LinkInfo { get; }
    }

    /// <summary>
    /// A plain message parameter.
    /// </summary>
    public class MessageParameter : IParameterListItem
    {
        /// <summary>Initializes a new instance without link info.</summary>
        /// <param name="value">The value.</param>
        public MessageParameter(string value)
            : this(value, null)
        {
        }

        /// <summary>Initializes a new instance with link info.</summary>
        /// <param name="value">The value.</param>
        /// <param name="linkInfo">The link info.</param>
        public MessageParameter(string value, string linkInfo)
        {
            this.Value = value;
            this.LinkInfo = linkInfo;
        }

        /// <summary>Gets the value.</summary>
        public string Value { get; private set; }

        /// <summary>Gets the link info.</summary>
        public string LinkInfo { get; private set; }
    }

    /// <summary>
    /// A message as the host shows it.
    /// </summary>
    public interface IMessage
    {
        IList<IParameterListItem> Parameters { get; }

        IList<IMessage> ChildMessages { get; }

        int ChildMessageCount { get; }

        DialogFormat DialogFormat { get; set; }

        int MainModuleNumber { get; set; }

        int MessageCode { get; set; }

        string ModuleName { get; set; }

        Severity Severity { get; set; }

        int SubModuleNumber { get; set; }

        IMessage Parent { get; set; }

        void AddChildMessage(IMessage childMessage);

        void RemoveChildMessage(IMessage childMessage);
    }
}
