namespace Valtatia.SMSOrders.Receiver_General
{
    // Data types of the general order receive service. Its messages carry the same fields as the
    // partner receiver's, so each type takes them from there.

    public class SMSOrder : Receiver_Spotless.SMSOrder { }

    public class SMSOrderItem : Receiver_Spotless.SMSOrderItem { }

    public class SMSOrderDelivery : Receiver_Spotless.SMSOrderDelivery { }

    public class SMSExtraField : Receiver_Spotless.SMSExtraField { }
}
