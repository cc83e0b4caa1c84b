/*
 * A COM-visible per-service result used in send and cancel responses, made up of a claim, a fee
 * amount and a date.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DF6D515D-4326-47B9-8342-93EB0394AD4A")]
    [ProgId("be.obsanor.eattest.PrestatieResponse")]
    public class EAttestPrestatieResponse : IEAttestPrestatieResponse
    {
        /// <summary>
        /// Starts as an empty EAttestClaim, so reading its fields does not hit null unless the
        /// property is replaced.
        /// </summary>
        public IEAttestClaim Claim { get; set; } = new EAttestClaim();
        public float LegalGrantFee { get; set; }
        public DateTime Datum { get; set; }
    }
}
