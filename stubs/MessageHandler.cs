// Stand-in for the host application: the message handler's message base class.
using System.Collections;
using System.Collections.Generic;

namespace torneTec.Common.MessageHandler
{
    public enum Severity
    {
        Error
    }

    public enum DialogFormat
    {
        AllUserModesLegacy
    }

    public interface IParameterListItem
    {
        object Value { get; }
    }

    /// <summary>
    /// A message with its module numbers, code and the parameters in the order they were added.
    /// </summary>
    public class BaseMessage
    {
        private readonly List<IParameterListItem> parameters = new List<IParameterListItem>();

        public BaseMessage(Severity severity)
        {
        }

        public string ModuleName { get; protected set; }

        public int MainModuleNumber { get; protected set; }

        public int SubModuleNumber { get; protected set; }

        public int MessageCode { get; protected set; }

        public DialogFormat DialogFormat { get; protected set; }

        public IEnumerable Parameters
        {
            get { return parameters; }
        }

        public void AddParameter(object value)
        {
            parameters.Add(new ParameterListItem(value));
        }

        private class ParameterListItem : IParameterListItem
        {
            internal ParameterListItem(object value)
            {
                Value = value;
            }

            public object Value { get; private set; }
        }
    }
}
