/*
 * Declares the COM contract for therlinks. GetTherLink, RevokeTherLink and PutTherLink each
 * identify the patient by aCardNo, Inss, last name and first name. Only GetTherLink returns data:
 * an ITherLinkReturn with a HasTherLink flag and a start and end date.
 */
using System.Runtime.InteropServices;

namespace EHealthConnector.TherLink
{

    [ComVisible(true),
    Guid("9E0B817A-33AD-4942-A29E-5896C55E903A"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITherLinkReturn
    {
        bool HasTherLink { get; set;}

        System.DateTime StartDate { get; set; }

        System.DateTime EndDate { get; set; }
    }

    [ComVisible(true),
    Guid("5CF490B4-1658-4FEE-A027-D045B0FFD0D9"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITherLink
    {
        ITherLinkReturn GetTherLink(string aCardNo, string aInss, string aLastName, string aFirstName);

        void RevokeTherLink(string aCardNo, string aInss, string aLastName, string aFirstName);

        void PutTherLink(string aCardNo, string aInss, string aLastName, string aFirstName);
    }
}
