/*
 * A COM-visible cancel request carrying the internal identifiers, the patient, the invoicing
 * number and the cancellation reason; the cancel request model wraps it together with the session.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    /// <summary>
    /// ClassInterfaceType.None exposes the members only through the implemented interface, and the
    /// fixed Guid and ProgId let COM clients create this class by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("24F29966-463C-40D0-B3C6-82C2B4C730A3")]
    [ProgId("be.obsanor.eattest.CancelRequest")]
    public class EAttestCancelRequest : IEAttestCancelRequest
    {
        public IInternalData Data { get; set; }
        public IEAttestPatient Patient { get; set; }
        public string Invoicingnumber { get; set; }
        public Nihdicancellationreason CancellationReason { get; set; }
    }
}
