/*
 * COM-visible holder for one treatment result, which repeats the input fields of a treatment line
 * and adds amounts, contract, justification and refusal details.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.tarifering
{
    [Guid("23899B6A-8D27-42EC-B960-ACDA5B1A4D74")]
    [ProgId("be.obsanor.etar.ReturnPrestatie")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ETarReturnPrestatie : IETarReturnPrestatie
    {
        public ulong LongPointer { get; set; }
        public Int32 PrestatieId { get; set; }
        public String Nihdi { get; set; }
        public String NihdiRelated { get; set; }
        public String Iso3950 { get; set; }
        public DateTime Datum { get; set; }
        /// <summary>
        /// Amounts are stored as Single, which holds about seven significant digits, so a value
        /// like 12345.678 may not be kept exactly.
        /// </summary>
        public Single Fee { get; set; }
        public Single Reimbursement { get; set; }
        public Single Patientfee { get; set; }
        public String Financialcontract { get; set; }
        public String Justification { get; set; }
        public Int32 Refusal { get; set; }
        public DateTime Refusaldatum { get; set; }
        public String Refusalnihdi { get; set; }
    }
}
