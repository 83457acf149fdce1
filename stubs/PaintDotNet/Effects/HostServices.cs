// Stand-in for the host's service provider: hands out the stand-in services the parts ask for.
using System;
using System.Collections.Generic;

namespace PaintDotNet
{
    public sealed class HostServices : IServiceProvider
    {
        public static readonly HostServices Instance = new HostServices();
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        private HostServices()
        {
            Register<AppModel.IShellService>(new AppModel.ShellService());
            Register<AppModel.IPalettesService>(new AppModel.PalettesService());
            Register<AppModel.IEnumLocalizerFactory>(new AppModel.EnumLocalizerFactory());
        }

        public void Register<T>(T service) where T : class => services[typeof(T)] = service;
        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out object s) ? s : null;
    }

    public static class ServiceProviderExtensions
    {
        public static T GetService<T>(this IServiceProvider provider) where T : class => (T)provider.GetService(typeof(T));
    }
}
