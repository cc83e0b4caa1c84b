/*
 * COM-visible data holder for one treatment line, with identifiers, code fields and a date, and no
 * logic of its own.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.tarifering
{
    [Guid("3F4A37C6-3385-4E53-B507-8CD72868BC33")]
    [ProgId("be.obsanor.etar.Behandeling")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ETarBehandeling : IETarBehandeling
    {
        public ulong LongPointer { get; set; }
        public Int32 PrestatieId { get; set; }
        public String Nihdi { get; set; }
        public String NihdiRelated { get; set; }
        public String Iso3950 { get; set; }
        public DateTime Datum { get; set; }
    }
}
