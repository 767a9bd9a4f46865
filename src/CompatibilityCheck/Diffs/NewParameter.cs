namespace torneTec.HostCoreServer.HWSystem.CompatibilityCheck.Diffs
{
    /// <summary>
    /// A parameter only the other topology has, with its value there.
    /// </summary>
    public class NewParameter
    {
        public NewParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; private set; }
    }
}
