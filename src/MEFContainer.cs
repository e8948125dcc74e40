using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace FenneNex
{
    /// <summary>
    /// One container over this assembly's [Export] parts. Parts are shared, so every window and
    /// service that imports a model or service gets the same instance.
    /// </summary>
    public static class MEFContainer
    {
        private static readonly CompositionContainer container = new CompositionContainer(new AssemblyCatalog(typeof(MEFContainer).Assembly));

        public static void Inject(object part)
        {
            container.SatisfyImportsOnce(part);
        }
    }
}
