/*
 * Distinguishes send from cancellation. Unlike TransactionType, it carries no ComVisible
 * attribute.
 */
namespace EHealthConnector.eAttest.Services
{
    public enum EAttestTransactionType
    {
        SEND,
        CANCELATION
    }
}
