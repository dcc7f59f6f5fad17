/*
 * Async contract with one call to subscribe to Firebase and one to unsubscribe.
 */
using System.Threading.Tasks;

namespace BralaRa.Common.DependencyInjection
{
    public interface IFirebaseInitialization
    {
        Task Subscribe();

        Task UnScubscribe();
    }
}
