/*
 * Inputs for a rate calculation: periods, payment, present value, future value and payment type.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct RateParameters
    {
        public double Periods;
        public double Payment;
        public double PresentValue;
        public double FutureValue;
        public int PaymentType;
    }
}
