/*
 * Holds a medication-scheme answer for COM callers: a status code, an error text and the PDF as
 * Base64, which callers check for null.
 */
using System.Runtime.InteropServices;

namespace EHealthConnector.Medschema {
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("15756C90-01E7-4DC1-815A-38809B8E900E")]
    public class MedicatieSchemaReturn : IMedicatieSchemaReturn {
        public string StatusCode { get; set; }
        public string ErrorDescription { get; set; }
        public string Base64Pdf { get; set; }
    }
}
