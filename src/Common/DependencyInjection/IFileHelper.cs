/*
 * Platform contract that resolves local file paths and opens async SQLite connections by file
 * name.
 */
using SQLite;

namespace BralaRa.Common.DependencyInjection
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);

        SQLiteAsyncConnection GetConnection(string fileName);
    }
}
