/*
 * Declares a COM-visible dual interface for one patient: an integer PatientId, string name, Inss,
 * Mutuality and RegNrWithMut fields, and a Sexe value from the Common namespace.
 */
using System;
using EHealthConnector.Common;

namespace EHealthConnector.gmd
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("D21E1F4F-A319-45D8-BA21-537E1750E1C1")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IGMDPatientInfo
    {
        /// <summary>
        /// This is an int, unlike the string identifiers that follow.
        /// </summary>
        int PatientId { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string Inss { get; set; }
        string Mutuality { get; set; }
        string RegNrWithMut { get; set; }
        Sexe Sex { get; set; }
    }
}
