/*
 * Bundles a send: internal IDs, the patient, one Cga block and an array of IEAttestCgd entries.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("2556F2F0-3351-42EE-9891-818A7A53620C")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestSendRequest
    {
        IInternalData Data { get; set; }
        IEAttestPatient Patient { get; set; }
        IEAttestCga Cga { get; set; }
        IEAttestCgd[] Cgd { get; set; }
    }
}
