/*
 * Declares a COM contract whose ConsultGmf call takes patient info and a consult date and returns
 * doctor info, alongside a settable TestFlag boolean.
 */
using System.Runtime.InteropServices;

namespace EHealthConnector.gmd
{
    [ComVisible(true),
    Guid("2CD9220B-2636-4570-9F4E-E09AE109D0E4"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGMD
    {
        [ComVisible(true)]
        bool TestFlag { get; set; }

        [ComVisible(true)]
        IGMDDoctorInfo ConsultGmf(IGMDPatientInfo aPatientInfo, System.DateTime aConsultDate);
    }
}
