// Part of the phone stand-in: the platform initializer, which registers the phone's services as a platform head does.
using BralaRa.Common.DependencyInjection;
using Prism;
using Prism.Ioc;

namespace PhoneHost
{
    public sealed class PhoneInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry) =>
            containerRegistry.RegisterSingleton<IFirebaseInitialization, FirebaseStandIn>();
    }
}
