/*
 * A COM-visible cancellation result holding the per-service responses, rejections, identifiers,
 * lifecycle and the request and response XML, both plain and as SOAP.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
	[ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("968B1242-5A5E-4006-9D8C-252C18F2744E")]
    [ProgId("be.obsanor.eattest.CancelResponse")]
	public class EAttestCancelResponse : IEAttestCancelResponse
	{
		public IEAttestPrestatieResponse[] PrestatieResponseList { get; set; }
        public string ResponseId { get; set; }
        public string Organization { get; set; }
        /// <summary>
        /// Starts as an empty array rather than null, so callers can loop over it when no rejection
        /// was filled in.
        /// </summary>
        public IEAttestRejection[] RejectionsList { get; set; } = new IEAttestRejection[0];
        public string InvoicingNumber { get; set; }
		public string Lifecycle { get; set; }
		public string ResponseXml { get; set; }
		public string RequestXml { get; set; }
		/// <summary>
		/// Starts as a default exception object, so callers can read ErrorCode and ErrorMessage
		/// without a null check.
		/// </summary>
		public IEAttestException Exception { get; set; } = new EAttestException();
		public string RequestSoapXml { get; set; }
		public string ResponseSoapXml { get; set; }
	}
}
