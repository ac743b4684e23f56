/*
 * Declares a purchase-creation model that carries no fields at all.
 */
namespace Jaldezo.Shared.Models.Payments
{
    public class CreatePurchaseModel
    {
    }
}
