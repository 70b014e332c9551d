using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace Valtatia.SMSOrders.Receiver_Spotless
{
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    public class SpotlessReceiveSoapClient : System.ServiceModel.ClientBase<SpotlessReceiveSoap>, SpotlessReceiveSoap {
        
        public SpotlessReceiveSoapClient() {
        }
        
        public SpotlessReceiveSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SpotlessReceiveSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SpotlessReceiveSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SpotlessReceiveSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public Challenge GetChallenge()
        {
            return base.Channel.GetChallenge();
        }

        public System.Threading.Tasks.Task<Challenge> GetChallengeAsync()
        {
            return base.Channel.GetChallengeAsync();
        }

        public UploadResult Receive(string strNonce, string strAuth, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
        {
            return base.Channel.Receive(strNonce, strAuth, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis);
        }

        public System.Threading.Tasks.Task<UploadResult> ReceiveAsync(string strNonce, string strAuth, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis)
        {
            return base.Channel.ReceiveAsync(strNonce, strAuth, soOrder, strRequestPayloadID, strSpotlessBranchID, strMincomAxis);
        }
    }
}
