/*
 * Carries a message code and its parameter values. It is built either from a code plus values or
 * by copying the values out of a received message's parameter list.
 */
using torneTec.Common.MessageHandler;
using System.Collections;
using System.Collections.Generic;
using torneTec.HostCoreServer.SystemConfiguration;

namespace torneTec.HostCoreServer.CompatibilityCheck.SystemConfiguration
{
    public class MessageParameters : IMessageParameters
    {
        private int code;

        private List<object> parameters;

        internal MessageParameters(int code, params object[] parameters)
        {
            this.code = code;
            // The list copies the array, so later changes to the caller's array do not reach it.
            this.parameters = new List<object>(parameters);
        }

        internal MessageParameters(BaseMessage baseMessage)
        {
            code = baseMessage.MessageCode;
            parameters = new List<object>();
            foreach (IParameterListItem parameter in baseMessage.Parameters)
            {
                parameters.Add(parameter.Value);
            }
        }

        /// <summary>
        /// Appends in collection order after the values already held.
        /// </summary>
        public void AddParamters(ICollection parameters)
        {
            foreach (var parameter in parameters)
            {
                this.parameters.Add(parameter);
            }
        }

        public int MessageCode
        {
            get
            {
                return code;
            }
        }

        public ICollection Parameters
        {
            get
            {
                // Returns a new array on every call, so callers cannot change the stored list
                // through it.
                return parameters.ToArray();
            }
        }
    }
}
