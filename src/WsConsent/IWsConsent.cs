/*
 * Declares the COM contract for patient consent. Both calls take aCardNo, Inss, last name and
 * first name. Only GetPatientConsent returns data: an IWsConsentReturn with a HasConsent flag, an
 * author and a sign date. PutPatientConsent returns void, so any failure cannot come back as a
 * return value.
 */
using System.Runtime.InteropServices;

namespace EHealthConnector.WsConsent
{

    [ComVisible(true),
    Guid("0F83B45B-707D-4631-BDC1-515A164BDD78"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWsConsentReturn
    {
        bool HasConsent { get; set; }

        string Author
        {
            get;
            set;
        }

        System.DateTime SignDate
        {
            get;
            set;
        }
    }

    [ComVisible(true),
    Guid("15643642-E187-4201-A187-4CB859F3D7F3"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWsConsent
    {
        IWsConsentReturn GetPatientConsent(string aCardNo, string aInss, string aLastName, string aFirstName);

        void PutPatientConsent(string aCardNo, string aInss, string aLastName, string aFirstName);
    }
}
