/*
 * Declares the COM entry point for eAttest: one call sends an attest request and one cancels it.
 * Each call takes its own request type and returns a response that carries rejections, an
 * exception slot and the exchanged XML and SOAP text.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.Services.Contracts
{
    [ComVisible(true)]
    [Guid("3BAA3DEB-37B8-43EA-8D60-4B9B713B7EB5")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestService
    {
        IEAttestSendResponse SendEAttestRequest(IEAttestSendRequest aEAttestRequest);
        IEAttestCancelResponse CancelEAttestRequest(IEAttestCancelRequest aEAttestCancelRequest);
    }
}
