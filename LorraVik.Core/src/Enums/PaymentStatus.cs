/*
 * Payment outcomes: Purchased is 0, the default value, and Failure is 4.
 */
namespace LorraVik.Core.Enums
{
    public enum PaymentStatus
    {
        Purchased,
        NonPurchase,
		Canceled,
		Renew,
		Failure
    }
}
