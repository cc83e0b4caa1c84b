using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;

namespace EHealthConnector.eAttest.TransferObjects
{
    [
        Guid("894909A3-0735-49BA-9A6F-12FD60867507"),
        ComVisible(true)
    ]
    public enum Nihdicancellationreason
    {
        /// <summary>
        /// The single letters stand as they are; their order fixes the numeric values 0 to 6.
        /// </summary>
        A,B,C,D,E,F,G
    }
}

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
        /// <summary>
        /// Identifies the attest being cancelled, as returned in the send response.
        /// </summary>
        string Invoicingnumber { get; set; }

        Nihdicancellationreason CancellationReason { get; set; }
    }
}
