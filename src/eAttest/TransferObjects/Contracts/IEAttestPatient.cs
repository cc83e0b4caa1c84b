/*
 * Identifies the patient in send and cancel requests by Inss, names, sex and insurance fields.
 * PatientSex uses Common.Sexe, which KmehrConversion.getSexValue maps to the KMEHR sex code.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;

namespace EHealthConnector.eAttest.TransferObjects.Contracts
{
    [ComVisible(true)]
    [Guid("6E50E7D3-EE9E-4587-BD49-7201C0CF7B7B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEAttestPatient
    {
        string PatientInss { get; set; }
        string PatientFirstName { get; set; }
        string PatientFamilyName { get; set; }
        Sexe PatientSex { get; set; }
        string IdInsurance { get; set; }
        string Membership { get; set; }
    }
}
