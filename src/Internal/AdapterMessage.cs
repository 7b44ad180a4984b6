using System;
using System.Collections.Generic;
using torneTec.CmnEcuConfigBaseServices.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;
using DialogFormat = torneTec.CmnEcuConfigBaseServices.Messages.DialogFormat;
using Severity = torneTec.CmnEcuConfigBaseServices.Messages.Severity;

namespace torneTec.Veos.Common.Plugins.BswCodeGenerator.Internal
{
    /// <summary>
    /// Adapter class for BuilderMessages to MessageBusServices.IMessage.
    /// </summary>
    public class AdapterMessage : IMessage
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AdapterMessage"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public AdapterMessage(IOffSimRawMessage message)
        {
            // A null message is rejected here, so all the copies below can assume a message is
            // present.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            this.ChildMessages = new List<IMessage>();
            // The enums are converted by member name, not by number, so both enum types must
            // declare a member with the same name, or Enum.Parse throws.
            this.DialogFormat = this.CastDialogFormat(message.DialogFormat);
            this.MainModuleNumber = message.MainModuleNumber;
            this.MessageCode = message.MessageCode;
            this.ModuleName = message.ModuleName;
            this.Severity = this.CastSeverity(message.Severity);
            this.SubModuleNumber = message.SubModuleNumber;
            
            // Parameters stays null when the source has none. Consumers must handle null, not an
            // empty list.
            if (message.Parameters != null && message.Parameters.Count > 0)
            {
                this.Parameters = new List<IParameterListItem>(message.Parameters.Count);

                foreach (var parameterListItem in message.Parameters)
                {
                    // File locator parameters carry no link info, while every other kind of
                    // parameter keeps its link info.
                    var parameter =
                        parameterListItem.ParameterType == ParameterType.FileLocator
                            ? new MessageParameter(parameterListItem.Value)
                            : new MessageParameter(parameterListItem.Value, parameterListItem.LinkInfo);

                    this.Parameters.Add(parameter);
                }
            }
        }

        /// <summary>
        /// Gets dynamic list of parameters specified by the IParameterListItem object.
        /// </summary>
        public IList<IParameterListItem> Parameters { get; private set; }

        /// <summary>
        /// Collection of child arguments.
        /// </summary>
        public IList<IMessage> ChildMessages { get; private set; }

        /// <summary>
        /// Count of child arguments.
        /// </summary>
        public int ChildMessageCount
        {
            get { return this.ChildMessages.Count; }
        }

        /// <summary>
        /// Adds a child message object.
        /// </summary>
        /// <param name="childMessage">The child message. </param> 
        public void AddChildMessage(IMessage childMessage)
        {
            this.ChildMessages.Add(childMessage);
        }

        /// <summary>
        /// Removes the child message from the message.
        /// </summary>
        /// <param name="childMessage">The child message.</param>
        public void RemoveChildMessage(IMessage childMessage)
        {
            this.ChildMessages.Remove(childMessage);
        }

        /// <summary>
        /// Gets or sets DialogFormat enum value.
        /// </summary>
        public DialogFormat DialogFormat { get; set; }

        /// <summary>
        /// Gets or sets the main module number.
        /// </summary>
        /// <value>The main module number.</value>
        public int MainModuleNumber { get; set; }

        /// <summary>
        /// Gets or sets the message code.
        /// </summary>
        /// <value>The message code.</value>
        public int MessageCode { get; set; }

        /// <summary>
        /// Gets or sets the name of the module.
        /// </summary>
        /// <value>The name of the module.</value>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public Severity Severity { get; set; }

        /// <summary>
        /// Gets or sets the sub module number.
        /// </summary>
        /// <value>The sub module number.</value>
        public int SubModuleNumber { get; set; }

        /// <summary>
        /// Gets or sets the parent message.
        /// </summary>
        /// <value>The parent message.</value>
        public IMessage Parent { get; set; }

        /// <summary>
        /// Casts <see cref="DialogFormat"/> from
        /// <see cref="torneTec.Veos.Common.Libraries.VeosTypes.DialogFormat"/> to
        /// <see cref="DialogFormat"/>.
        /// </summary>
        /// <param name="dialogFormat">The dialog format.</param>
        /// <returns>
        /// The value of the given parameter as
        /// torneTec.CmnEcuConfigBaseServices.Messages.DialogFormat
        /// </returns>
        private DialogFormat CastDialogFormat(
            torneTec.Veos.Common.Libraries.VeosTypes.DialogFormat dialogFormat)
        {
            // Enum.GetName returns null for a value that is not defined, and Enum.Parse then
            // throws ArgumentNullException.
            return (DialogFormat)Enum.Parse(typeof(DialogFormat),
                Enum.GetName(typeof(torneTec.Veos.Common.Libraries.VeosTypes.DialogFormat),
                    dialogFormat));
        }

        /// <summary>
        /// Casts given <see cref="Severity"/> to approriate MS.Bus value.
        /// From <see cref="torneTec.Veos.Common.Libraries.VeosTypes.Severity"/> to
        /// <see cref="Severity"/>.
        /// </summary>
        /// <param name="severity">The severity.</param>
        /// <returns>
        /// The value of the given parameter as
        /// torneTec.CmnEcuConfigBaseServices.Messages.Severity
        /// </returns>
        private Severity CastSeverity(torneTec.Veos.Common.Libraries.VeosTypes.Severity severity)
        {
            // The lookup goes by name, as for the dialog format. A severity that is missing from
            // the target enum throws.
            return (Severity)Enum.Parse(typeof(Severity),
                Enum.GetName(typeof(torneTec.Veos.Common.Libraries.VeosTypes.Severity), severity));
        }
    }
}
