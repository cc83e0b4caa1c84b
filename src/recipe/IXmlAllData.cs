/*
 * Gathers every input to IRecipe.CreatePrescription in one COM dual interface: the prescriber's
 * name, address, phone and ids, the patient's identity, birth date and Sexe, the ItemElement list,
 * and prescription-level settings.
 */
using System;
using EHealthConnector.Common;

namespace EHealthConnector.recipe
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("3C9CD0B5-0058-483A-8880-400D8F06F559")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IXmlAllData
    {
        String ZipArts { get; set; }
        String CityArts { get; set; }
        String StreetArts { get; set; }
        String TelefoonArts { get; set; }
        String VoornaamArts { get; set; }
        String AchternaamArts { get; set; }
        String ArtsId { get; set; }
        String Inss { get; set; }
        String Nihii { get; set; }
        String VoornaamPatient { get; set; }
        String AchternaamPatient { get; set; }
        String PatientId { get; set; }
        /// <summary>
        /// DateTime is a value type, so BirthDay and, below, ExpirationDate cannot be null.
        /// </summary>
        DateTime BirthDay { get; set; }
        Sexe Sex { get; set; }
        ItemElement[] ItemLijst { get; set; }
        bool VisiLocked { get; set; }
        DateTime ExpirationDate { get; set; }
        String SamId { get; set; }
        String PrescriptionType { get; set; }
    }
}
