/*
 * A COM-visible claim made of code strings plus integer norm and exemption values; the same type
 * is used inside each encounter of a send request and in each per-service response.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("42F969D5-5D4C-4720-B9DE-9BE56882806E")]
    [ProgId("be.obsanor.eattest.Claim")]
    public class EAttestClaim : IEAttestClaim
    {
        public string Nihdi { get; set; }
        public string NihdiRelated { get; set; }
        public string Iso3950 { get; set; }
        public int NihdiClaimNorm { get; set; }
        public int NihdiClaimExemption { get; set; }
    }
}
