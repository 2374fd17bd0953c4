// Stand-in for Xamarin.Forms' Android system resources provider (the device styles): none are defined.
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Dispositivo
{
    public class RecursosSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
