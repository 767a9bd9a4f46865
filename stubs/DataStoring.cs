// Stand-in for the host application: the storage parts a project is saved into.
using System.IO;

namespace torneTec.HostCoreServer.DataStoring
{
    public enum StorageItemMode
    {
        Read,
        Write
    }

    public interface IStoragePart
    {
        IStorageItem GetStorageItem(string name);
    }

    public interface IStorageItem
    {
        Stream Open(StorageItemMode mode);

        Stream Open(StorageItemMode mode, ITransactionToken transactionToken);
    }

    public interface ITransactionToken
    {
        IStoragePart Context { get; }
    }
}
