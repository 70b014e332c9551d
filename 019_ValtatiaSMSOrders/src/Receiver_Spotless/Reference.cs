using System;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Runtime.Serialization;

namespace Valtatia.SMSOrders.Receiver_Spotless
{
    /// <summary>
    /// Contract of the partner's order receive SOAP service that SpotlessReceiveSoapClient calls:
    /// a challenge is fetched first, then the order is sent with the nonce and a hash of challenge
    /// and password.
    /// </summary>
    [ServiceContract(Namespace = "http://valtatia.example/SMSOrders/Receiver", ConfigurationName = "Receiver_Spotless.SpotlessReceiveSoap")]
    public interface SpotlessReceiveSoap
    {
        [OperationContract(Action = "http://valtatia.example/SMSOrders/Receiver/GetChallenge")]
        Challenge GetChallenge();

        [OperationContract(Action = "http://valtatia.example/SMSOrders/Receiver/GetChallenge")]
        Task<Challenge> GetChallengeAsync();

        [OperationContract(Action = "http://valtatia.example/SMSOrders/Receiver/Receive")]
        UploadResult Receive(string strNonce, string strAuth, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis);

        [OperationContract(Action = "http://valtatia.example/SMSOrders/Receiver/Receive")]
        Task<UploadResult> ReceiveAsync(string strNonce, string strAuth, SMSOrder soOrder, string strRequestPayloadID, string strSpotlessBranchID, string strMincomAxis);
    }

    [DataContract]
    public class Challenge
    {
        [DataMember]
        public string Nonce { get; set; }

        [DataMember(Name = "Challenge")]
        public string Challenge1 { get; set; }
    }

    public enum UploadErrorEnum
    {
        GeneralFailure,
        AuthenticationFailure,
        CustomerNotFound,
        ProductNotFound,
        PayloadAlreadyProcessed
    }

    public class UploadResult
    {
        public bool Successful { get; set; }
        public UploadErrorEnum ErrorType { get; set; }
        public string ErrorMessage { get; set; }
        public string[] FailedProducts { get; set; }
        public int OrderID { get; set; }
    }

    public class SMSOrder
    {
        public int OrderID { get; set; }
        public int EmployeeID { get; set; }
        public int CustomerID { get; set; }
        public int? SalesRepID { get; set; }
        public DateTime OrderDate { get; set; }
        public string OrderNumber { get; set; }
        public string OrderNote { get; set; }
        public DateTime DespatchDate { get; set; }
        public string DeliveryInstructions { get; set; }
        public bool UseSpecifiedPrice { get; set; }
        public string OrderSource { get; set; }
        public string OrderCreationSource { get; set; }
        public bool Active { get; set; }
        public string InvoiceNumber { get; set; }
        public int? OrderLocationID { get; set; }
        public bool IsPickup { get; set; }
        public decimal? OrderPickedTotalExTax { get; set; }
        public decimal? OrderPickedTotalIncTax { get; set; }
        public int? FreightCompanyID { get; set; }
        public string ExternalOrderID { get; set; }
        public string PickUpLocation { get; set; }
        public bool OrderPOReceiveConfirmed { get; set; }
        public SMSOrderItem[] OrderItems { get; set; }
        public SMSOrderDelivery DeliveryDetails { get; set; }
        public SMSExtraField[] ExtraFields { get; set; }
    }

    public class SMSOrderItem
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string ProductDescription { get; set; }
        public string ItemType { get; set; }
        public decimal Qty { get; set; }
        public string ItemNotes { get; set; }
        public decimal PriceExTax { get; set; }
        public int SpotlessLineNum { get; set; }
        public bool HasBeenPicked { get; set; }
        public decimal? PickedCount { get; set; }
        public decimal? PickedWeight { get; set; }
        public string PriceChangeReason { get; set; }
        public int? OrderDetailsID { get; set; }
        public bool? WeightBased { get; set; }
        public int? AccuracyDigits { get; set; }
        public bool? Taxable { get; set; }
        public string OrdersDetailOnlineLineID { get; set; }
        public string ExternalOrderLineID { get; set; }
        public string MetaData { get; set; }
        public SMSExtraField[] ExtraFields { get; set; }
    }

    public class SMSOrderDelivery
    {
        public long? OnlineOrderID { get; set; }
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Postcode { get; set; }
        public string Phone { get; set; }
        public bool AllowMarketing { get; set; }
        public bool Completed { get; set; }
        public bool Paid { get; set; }
        public string PaymentReference { get; set; }
        public decimal? PaymentAmount { get; set; }
        public string ExternalIdentifier { get; set; }
    }

    public class SMSExtraField
    {
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
    }
}
