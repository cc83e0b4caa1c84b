/*
 * A COM-visible set of payment figures for a send request: the amount the patient paid, a
 * supplement with its own flag, the receiving party and a treatment reason.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("D3BC7BE9-81F6-4EAA-9ADD-8BB4379E3E0A")]
    [ProgId("be.obsanor.eattest.Cga")]
    public class EAttestCga : IEAttestCga
    {
        /// <summary>
        /// Amounts are float, so a value such as 0.1 is stored only approximately.
        /// </summary>
        public float PatientPaid { get; set; }
        public bool UseSupplement { get; set; }
        public float Supplement { get; set; }
        public string PaymentReceivingParty { get; set; }	
        public int TreatmentReason { get; set; }
    }
}
