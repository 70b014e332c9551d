/*
 * Pairs one serializer generator with the cacheable type model it handles. Both are fixed at
 * construction and exposed read-only through Generator and Model, so a binding never changes after
 * it is made.
 */
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class ConverterBinding
    {
        private readonly IAutoIoSerializer generator;
        private readonly CacheableType model;

        public ConverterBinding(IAutoIoSerializer generator, CacheableType model)
        {
            this.generator = generator;
            this.model = model;
        } // End Sub ' New

        public IAutoIoSerializer Generator
        {
            get
            {
                return generator;
            }
        } // End Property ' Generator

        public CacheableType Model
        {
            get
            {
                return model;
            }
        } // End Property ' Model
    } // End Class
} // End Namespace
