/*
 * Holds the result of a send: IDs, rejections or an exception, prestatie responses,
 * UpdatedPriceByVi and Xades strings, and the business and SOAP XML of request and response.
 * Compared with the cancel response, it adds the prices, prestaties and Xades but has no
 * Lifecycle.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("936C39EB-26F8-4240-B27A-51E88DA3BF76")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestSendResponse
    {
        string ResponseId { get; set; }
        IEAttestRejection[] RejectionsList { get; set; }
        IEAttestException Exception { get; set; }
        string UpdatedPriceByVi { get; set; }
        IEAttestPrestatieResponse[] PrestatieResponseList { get; set; }
        string Organization { get; set; }
        string InvoicingNumber { get; set; }
        string Xades { get; set; }
        string RequestXml { get; set; }
        string ResponseXml { get; set; }
        string ResponseSoapXml { get; set; }
        string RequestSoapXml { get; set; }
    }
}
