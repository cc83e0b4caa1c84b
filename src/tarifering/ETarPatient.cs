/*
 * COM-visible data holder for one patient's input: identifiers, sex, encounter time and reason,
 * plus an array of treatment lines.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.tarifering
{
    [Guid("A32B7E6A-B960-4966-8E11-AF67E9FCEC94")]
    [ProgId("be.obsanor.etar.Patient")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ETarPatient : IETarPatient
    {
        public Int32 PatientId { get; set; }
        public String NissPatient { get; set; }
        public string NrVerzekering { get; set; }
        public String MutualistischAansluitingsnummer { get; set; }
        public Common.Sexe Sex { get; set; }
        public DateTime EncounterDateTime { get; set; }
        public String Reason { get; set; }
        /// <summary>
        /// Stays null until a caller assigns an array; the class does not create one.
        /// </summary>
        public IETarBehandeling[] ETarBehandelingsLijst { get; set; }
    }
}
