namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
    }
}
