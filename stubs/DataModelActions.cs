// Stand-in for the host application: the actions the data model raises on its nodes and values.
using System;

namespace torneTec.HostCoreServer.DataModelActions
{
    public enum ActionTarget
    {
        Event,
        Value,
        SetValue,
        Commit,
        Rollback
    }

    /// <summary>
    /// Marks an action handler with the targets it takes; a handler without it takes every action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(ActionTarget target)
        {
            Target = target;
        }

        public ActionTarget Target { get; private set; }
    }

    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(ActionTarget target)
        {
            Target = target;
        }

        public ActionTarget Target { get; private set; }
    }

    public class RollbackEventArgs : ActionEventArgs
    {
        public RollbackEventArgs()
            : base(ActionTarget.Rollback)
        {
        }
    }

    /// <summary>A custom action that enables a monitoring, e.g. "SelfTest", on a node.</summary>
    public class EnableActionEventArgs : ActionEventArgs
    {
        private readonly string monitoring;

        public EnableActionEventArgs(string monitoring)
            : base(ActionTarget.Event)
        {
            this.monitoring = monitoring;
        }

        public override string ToString()
        {
            return monitoring;
        }
    }

    /// <summary>A value was edited; the edit is not committed yet.</summary>
    public class ValueChangedActionEventArgs : ActionEventArgs
    {
        public ValueChangedActionEventArgs(object oldValue, object newValue)
            : base(ActionTarget.Value)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }

    /// <summary>A value was set and committed at once, without an edit.</summary>
    public class ValueSetActionEventArgs : ActionEventArgs
    {
        public ValueSetActionEventArgs(object oldValue, object newValue)
            : base(ActionTarget.SetValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public object OldValue { get; private set; }

        public object NewValue { get; private set; }
    }
}
