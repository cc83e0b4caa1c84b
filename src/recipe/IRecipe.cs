using System;

namespace EHealthConnector.recipe
{
    /// <summary>
    /// Prescription operations exposed over COM; the GUID and member order are binary contract.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("CF8C1DAA-D289-4172-9337-60A9C65ABA4A")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IRecipe
    {
        /// <summary>
        /// Create Prescription </summary>
        /// <param name="aXmlData">All input fields provided in one input type</param>
        string CreatePrescription(IXmlAllData aXmlData);

        /// <summary>
        /// Create a pre-prescription </summary>
        /// <param name="aPatientId">The ID of the patient</param>
        void PrePrescription(String aPatientId);


        /// <summary>
        /// Revoke Prescription </summary>
        /// <param name="aRid">RID of the prescription</param>
        /// <param name="aReason">Reason for revocation</param>
        void RevokePrescription(String aRid, String aReason);
    }
}
