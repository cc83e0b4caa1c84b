/*
 * Pairs an ErrorCodes value with a message. Send and cancel responses both expose one as
 * Exception, next to their rejections.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("837E03BC-2631-4973-8891-7D3FAA3260D0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestException
    {
        ErrorCodes ErrorCode { get; set; }
        string ErrorMessage { get; set; }
    }
}
