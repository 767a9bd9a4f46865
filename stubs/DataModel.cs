// Stand-in for the host application: its data model (nodes and values with path look-up, edits,
// commit and rollback, and the action events they raise) and the working copies the host shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using torneTec.HostCoreServer.DataModelActions;
using torneTec.HostCoreServer.HWSystem.DataStorage;
using torneTec.HostCoreServer.HWSystem.Frame;
using torneTec.HostCoreServer.HWSystem.Frame.Builder;

namespace torneTec.HostCoreServer.Stubs
{
    public class DataNode : IConsistentNode, IDataModelNode
    {
        private readonly List<DataNode> nodes = new List<DataNode>();
        private readonly List<DataValue> values = new List<DataValue>();

        public DataNode(string name)
        {
            Name = name;
        }

        public event EventHandler<ActionEventArgs> ActionEvent;

        public string Name { get; private set; }

        public IConsistentElement Parent { get; private set; }

        public IConsistentElement Root
        {
            get { return Parent == null ? this : Parent.Root; }
        }

        public IConsistentNode ConsistentNode
        {
            get { return this; }
        }

        public bool TryGetValue(string path, out IConsistentValue value)
        {
            value = Find(path, false);
            return value != null;
        }

        public void AddValue(string path, object value)
        {
            Find(path, true).Reset(value);
        }

        /// <summary>A rollback first restores every value below the node to its committed value.</summary>
        public void FireCustomAction(ActionEventArgs e)
        {
            if (e is RollbackEventArgs)
            {
                foreach (DataValue value in AllValues())
                {
                    value.Rollback();
                }
            }
            Raise(ActionEvent, this, e);
        }

        public DataNode Copy()
        {
            DataNode copy = new DataNode(Name);
            copy.AddValues(this);
            return copy;
        }

        /// <summary>Sets each of the values, as AddValue does.</summary>
        public void AddValues(IEnumerable<KeyValuePair<string, object>> values)
        {
            foreach (KeyValuePair<string, object> value in values)
            {
                AddValue(value.Key, value.Value);
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return AllValues().Select(v => new KeyValuePair<string, object>(v.PathBelow(this), v.Value)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Calls the handlers whose [Action] targets, if they have any, include the action's target.</summary>
        internal static void Raise(EventHandler<ActionEventArgs> handlers, object sender, ActionEventArgs e)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (EventHandler<ActionEventArgs> handler in handlers.GetInvocationList())
            {
                ActionAttribute[] targets = (ActionAttribute[])handler.Method.GetCustomAttributes(typeof(ActionAttribute), false);
                if (targets.Length == 0 || targets.Any(t => t.Target == e.Target))
                {
                    handler(sender, e);
                }
            }
        }

        private IEnumerable<DataValue> AllValues()
        {
            return values.Concat(nodes.SelectMany(n => n.AllValues()));
        }

        private DataValue Find(string path, bool create)
        {
            string[] names = path.Split('\\');
            DataNode node = this;
            for (int i = 0; i < names.Length - 1 && node != null; i++)
            {
                DataNode child = node.nodes.FirstOrDefault(n => n.Name == names[i]);
                if (child == null && create)
                {
                    child = new DataNode(names[i]) { Parent = node };
                    node.nodes.Add(child);
                }
                node = child;
            }
            if (node == null)
            {
                return null;
            }
            DataValue value = node.values.FirstOrDefault(v => v.Name == names[names.Length - 1]);
            if (value == null && create)
            {
                value = new DataValue(names[names.Length - 1], node);
                node.values.Add(value);
            }
            return value;
        }
    }

    /// <summary>
    /// A value: setting Value is an edit that Commit keeps and a rollback undoes; Set changes the
    /// value and commits it at once.
    /// </summary>
    public class DataValue : IConsistentValue, IDataModelValue
    {
        private object committed;
        private object value;

        internal DataValue(string name, DataNode parent)
        {
            Name = name;
            Parent = parent;
        }

        public event EventHandler<ActionEventArgs> ActionEvent;

        public string Name { get; private set; }

        public IConsistentElement Parent { get; private set; }

        public IConsistentElement Root
        {
            get { return Parent.Root; }
        }

        public IConsistentValue ConsistentValue
        {
            get { return this; }
        }

        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                object old = this.value;
                this.value = value;
                DataNode.Raise(ActionEvent, this, new ValueChangedActionEventArgs(old, value));
            }
        }

        public void Commit()
        {
            committed = value;
            DataNode.Raise(ActionEvent, this, new ActionEventArgs(ActionTarget.Commit));
        }

        public void Set(object newValue)
        {
            object old = value;
            Reset(newValue);
            DataNode.Raise(ActionEvent, this, new ValueSetActionEventArgs(old, newValue));
        }

        internal void Reset(object newValue)
        {
            value = committed = newValue;
        }

        internal void Rollback()
        {
            value = committed;
        }

        internal string PathBelow(DataNode node)
        {
            string path = Name;
            for (IConsistentElement parent = Parent; parent != node; parent = parent.Parent)
            {
                path = parent.Name + "\\" + path;
            }
            return path;
        }
    }

    /// <summary>Creates the data model's nodes for the module.</summary>
    [DataStorage("DataModel")]
    public class NodeCreator : INodeCreator
    {
        public INode CreateNode(string name)
        {
            return new DataNode(name);
        }
    }

    /// <summary>A node of the working copy the host shows in its property view.</summary>
    public class WorkingNode : IWorkingNode
    {
        public WorkingNode(string name, IWorkingElement parent)
        {
            Name = name;
            Parent = parent;
        }

        public string Name { get; private set; }

        public IWorkingElement Parent { get; private set; }
    }

    /// <summary>A value of the working copy, shown for a data model element.</summary>
    public class WorkingValue : IWorkingValue
    {
        public WorkingValue(string name, IWorkingElement parent, IConsistentElement consistentElement)
        {
            Name = name;
            Parent = parent;
            ConsistentElement = consistentElement;
        }

        public string Name { get; private set; }

        public IWorkingElement Parent { get; private set; }

        public IConsistentElement ConsistentElement { get; private set; }
    }
}
