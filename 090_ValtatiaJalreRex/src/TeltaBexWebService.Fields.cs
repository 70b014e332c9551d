/*
 * Holds the shared requestor that sends each call, and the stored key.
 */
using Valtatia.RestLib;

namespace Valtatia.JalreRex {
    public partial class TeltaBexWebService {
        private RestfulRequestor m_rrRequestor;
        private string _ApiKey;
    }
}
