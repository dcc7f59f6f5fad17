/*
 * Asynchronously supplies a secure-storage key string to the database layer.
 */
using System.Threading.Tasks;

namespace BralaRa.Services.Database
{
    public interface IDatabaseProvider
    {
        Task<string> GetSecureStorageKey();
    }
}
