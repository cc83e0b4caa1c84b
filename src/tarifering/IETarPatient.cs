/*
 * Input to ITarif.GetTarif as a COM dual interface: patient identifiers, a Sexe value, an
 * encounter time and reason, and an array of IETarBehandeling entries to be priced.
 */
using System;
using EHealthConnector.Common;

namespace EHealthConnector.tarifering
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("D43A5C03-DB6C-48F6-80E0-C2FF60512BE7")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IETarPatient
    {
        Int32 PatientId { get; set; }
        String NissPatient { get; set; }

        String NrVerzekering { get; set; }

        String MutualistischAansluitingsnummer { get; set; }

        Sexe Sex { get; set; }

        /// <summary>
        /// DateTime is a value type, so EncounterDateTime cannot be null.
        /// </summary>
        System.DateTime EncounterDateTime { get; set; }
        String Reason { get; set; }

        IETarBehandeling[] ETarBehandelingsLijst { get; set; }
    }
}
