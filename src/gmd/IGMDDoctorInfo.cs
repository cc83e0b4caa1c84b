/*
 * Declares a COM-visible dual interface with a doctor's name, Nihii and street address, plus two
 * strings holding a retrieve request and response. COM clients can bind to it directly or through
 * IDispatch.
 */
using System;

namespace EHealthConnector.gmd
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("43CF7B15-6F16-4815-A9EC-2148FB97DC62")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IGMDDoctorInfo
    {
        string FirstName { get; set; }
        string LastName { get; set; }
        string Nihii { get; set; }
        string Street { get; set; }
        string Housenumber { get; set; }
        string Postbox { get; set; }
        string Zip { get; set; }
        string City { get; set; }

        string RetrieveGmdRequest { get; set; }
        string RetrieveGmdResponse { get; set; }
    }
}
