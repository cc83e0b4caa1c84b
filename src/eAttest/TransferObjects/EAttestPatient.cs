/*
 * COM-visible patient data shared by send and cancel requests: the PatientInss string, first and
 * family name, sex as the Sexe enum, an insurance identifier and a membership string.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("229FA1A6-4559-472E-9EBE-ED5976851F38")]
    [ProgId("be.obsanor.eattest.Patient")]
    public class EAttestPatient : IEAttestPatient
    {
        public string PatientInss { get; set; }
        public string PatientFirstName { get; set; }
        public string PatientFamilyName { get; set; }
        public Sexe PatientSex { get; set; }
        public string IdInsurance { get; set; }
        public string Membership { get; set; }
    }
}
