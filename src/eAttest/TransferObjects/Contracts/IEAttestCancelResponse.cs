/*
 * Holds the result of a cancellation: response ID, organization, invoicing number, lifecycle text,
 * any rejections or exception, and the business XML and SOAP text of both request and response.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("9304E2C8-D7E8-4724-825F-2632B272C9E3")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestCancelResponse
    {
        string ResponseId { get; set;}
        string Organization { get; set; }
        string InvoicingNumber { get; set;}
        string Lifecycle { get; set; }
        IEAttestRejection[] RejectionsList { get; set;}
        IEAttestException Exception { get; set; }
        string ResponseXml { get; set; }
        string RequestXml { get; set; }
        string ResponseSoapXml { get; set; }
        string RequestSoapXml { get; set; }
    }
}
