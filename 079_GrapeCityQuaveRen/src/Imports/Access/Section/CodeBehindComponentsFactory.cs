/*
 * Creates section components through the given designer host, which creates and names each
 * component; the constructor rejects a null host.
 */
namespace GrapeCity.QuaveRen.Imports.Access.Section
{
    using System.ComponentModel.Design;

    internal class CodeBehindComponentsFactory : ISectionComponentsFactory
    {
        private readonly IDesignerHost _designerHost;

        public CodeBehindComponentsFactory(IDesignerHost designerHost)
        {
            if (designerHost == null)
            {
                throw new System.ArgumentNullException(nameof(designerHost));
            }
            _designerHost = designerHost;
        }

        public T CreateComponent<T>(string name)
        {
            // The host's result is cast to T, so a mismatched type throws InvalidCastException.
            return (T)_designerHost.CreateComponent(typeof(T), name);
        }
    }
}
