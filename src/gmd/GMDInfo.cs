/*
 * Provides a COM-visible data holder for a patient and another for a doctor, each with details
 * and, for the doctor, address fields and raw request and response text. It also provides a helper
 * that turns a Java list into a typed .NET sequence.
 */
using EHealthConnector.Common;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using javax.xml.ws.soap;


namespace EHealthConnector.gmd
{
    public static class JavaExtensions
    {
        /// <summary>
        /// Yields the items lazily, casting each to T as it is read, so a wrong element type fails
        /// during enumeration, not at the call. A null list gives an empty sequence.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this java.util.List aList)
        {
            if (aList != null)
            {
                for (java.util.Iterator it = aList.iterator(); it.hasNext();)
                    yield return (T)it.next();
            }
        }
    }

    /// <summary>
    /// A plain property bag exposed to COM only through IGMDPatientInfo; no member of the class
    /// validates its values.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("5F36D22E-0DEB-4E9F-B1B1-A4222509A570")]
    public class GMDPatientInfo : IGMDPatientInfo
    {
        #region IGMDPatientInfo Members

        public int PatientId { get; set; }

        public String FirstName { get; set; }

        public String LastName { get; set; }

        public String Inss { get; set; }

        public String Mutuality { get; set; }

        public String RegNrWithMut { get; set; }

        public EHealthConnector.Common.Sexe Sex { get; set; }

        #endregion
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("466A0D1B-5FAB-4DC8-9F6B-21432F0F7B9A")]
    public class GMDDoctorInfo : IGMDDoctorInfo
    {
        #region IGMDDoctorInfo Members

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Nihii { get; set; }

        public string Street { get; set; }

        public string Housenumber { get; set; }

        public string Postbox { get; set; }

        public string Zip { get; set; }

        public string City { get; set; }

        #endregion

        #region Responses Raw

        /// <summary>
        /// The raw retrieve GMD request
        /// </summary>
        public String RetrieveGmdRequest { get; set; }

        /// <summary>
        /// The raw retrieve GMD response
        /// </summary>
        public String RetrieveGmdResponse { get; set; }

        #endregion
    }
}
