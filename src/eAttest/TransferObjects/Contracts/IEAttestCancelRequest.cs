/*
 * Lists what a cancellation carries: internal IDs, the patient, the invoicing number of the attest
 * to cancel and a Nihdicancellationreason.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [
        Guid("4CB2B9B5-EF72-45AB-9F92-A2A205132BA2"),
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual)
    ]
    public interface IEAttestCancelRequest
    {
        IInternalData Data { get; set; }
        IEAttestPatient Patient { get; set; }
        string Invoicingnumber { get; set; }

        Nihdicancellationreason CancellationReason { get; set; }
    }
}
