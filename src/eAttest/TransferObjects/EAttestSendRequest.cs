/*
 * A COM-visible send request carrying the internal identifiers, the patient, the payment data in
 * Cga and an array of encounters in Cgd; the send request model wraps it together with the
 * session.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D1264511-CBE8-4AE4-8947-B34CDA5FB53F")]
    [ProgId("be.obsanor.eattest.SendRequest")]
    public class EAttestSendRequest : IEAttestSendRequest
    {
        public IInternalData Data { get; set; }
        public IEAttestPatient Patient { get; set; }
        public IEAttestCga Cga { get; set; }
        public IEAttestCgd[] Cgd { get; set; }
    }
}
