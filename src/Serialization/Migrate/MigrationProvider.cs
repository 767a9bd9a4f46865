namespace torneTec.HostCoreServer.HWSystem.Serialization.Migrate
{
    /// <summary>
    /// Brings a saved item into the current layout with its migrator.
    /// </summary>
    public class MigrationProvider
    {
        private readonly Migrator migrator;

        public MigrationProvider(Migrator migrator)
        {
            this.migrator = migrator;
        }

        public ICoreSerializeNode MigrateItem(ICoreSerializeNode item)
        {
            return migrator.Migrate(item);
        }
    }
}
