namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Diffs
{
    /// <summary>
    /// A parameter of the stored setup that the other topology lacks, with its stored value.
    /// </summary>
    public class MissingParameter
    {
        public MissingParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
