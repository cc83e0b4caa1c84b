/*
 * Declares the COM contract for fetching a medicatie schema as a PDF. The caller supplies aCardNo,
 * Inss, last and first name, a region and a break-the-glass reason. It gets back a status code, an
 * error description and the PDF as a Base64 string.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Connector;

namespace EHealthConnector.Medschema
{
    [ComVisible(true),
    Guid("5C4A090D-2D24-4EEF-96AF-622590993B2E"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMedicatieSchema
    {
        IMedicatieSchemaReturn GetMedicatieSchemaAsPdf(
            string aCardNo, 
            string aInss,
            string aLastName, 
            string aFirstName,
            string aRegio,
            string aReasonBreakTheGlass);
    }

    [ComVisible(true),
    Guid("11CA40A9-5F3B-4B59-8913-11D5D649925C"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMedicatieSchemaReturn
    {
        string StatusCode { get; set; }
        string ErrorDescription { get; set; }
        /// <summary>
        /// This is Base64 text, so it must be decoded to bytes before it can be written out as a
        /// PDF.
        /// </summary>
        string Base64Pdf { get; set; }
    }

}
