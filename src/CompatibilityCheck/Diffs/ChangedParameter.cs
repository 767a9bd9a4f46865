namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Diffs
{
    /// <summary>
    /// A parameter both topologies have with different values: the stored value, then the other.
    /// </summary>
    public class ChangedParameter
    {
        public ChangedParameter(string name, object value, object changedValue)
        {
            Name = name;
            Value = value;
            ChangedValue = changedValue;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }

        public object ChangedValue { get; private set; }
    }
}
