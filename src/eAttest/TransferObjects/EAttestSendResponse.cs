/*
 * A COM-visible send result holding the response id, per-service responses, organization,
 * invoicing number, the Xades string, rejections, and the request and response XML, both plain and
 * as SOAP.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
	[ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("626B0018-C176-4144-AFB8-5ECDC3B375A2")]
    [ProgId("be.obsanor.eattest.SendResponse")]
	public class EAttestSendResponse : IEAttestSendResponse
	{
		public string ResponseId { get; set; }
        public string ResponseXml { get; set; }
        public string UpdatedPriceByVi { get; set; }
		public IEAttestPrestatieResponse[] PrestatieResponseList { get; set; }
		public string Organization { get; set; }
		public string InvoicingNumber { get; set; }
		public string Xades { get; set; }
		/// <summary>
		/// Starts as an empty array, so a response without rejections reads as zero entries rather
		/// than null.
		/// </summary>
		public IEAttestRejection[] RejectionsList { get; set; } = new IEAttestRejection[0];
		public string RequestXml { get; set; }
		/// <summary>
		/// A default exception instance means callers can check ErrorCode without first testing for
		/// null.
		/// </summary>
		public IEAttestException Exception { get; set; } = new EAttestException();
		public string ResponseSoapXml { get; set; }
		public string RequestSoapXml { get; set; }
	}
}
