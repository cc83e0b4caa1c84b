/*
 * Carries the Cga block of a send request: the patient-paid amount and the supplement as floats, a
 * UseSupplement flag, the payment-receiving party as text and an integer treatment reason.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("8DBFD856-07D5-4A91-94F5-303ECFC28D53")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestCga
    {
        float PatientPaid { get; set; }
        bool UseSupplement { get; set; }
        float Supplement { get; set; }
        string PaymentReceivingParty { get; set; }
        int TreatmentReason { get; set; }
    }
}
