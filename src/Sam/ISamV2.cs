/*
 * Declares the COM contract for SamV2 searches. SearchByName takes a language, part of a name and
 * a result type, and SearchVmp takes a language and a VmpCode. Both return a SamV2Response, which
 * carries an object array of items plus SamId and Error. General result items describe
 * product-like entries, while VMP items carry a name, a posology note and a URL.
 */
using System.Runtime.InteropServices;
using EHealthConnector.Common;

namespace EHealthConnector.Sam
{
    [
        Guid("53DA9638-8318-4735-AE16-72A47055CCC1"),
        ComVisible(true)
    ]
    public enum SamV2ResultType
    {
        /// <summary>
        /// UNKNOWN is -1, so the named kinds keep their values from 0 upward and a search for
        /// UNKNOWN passes -1 over COM.
        /// </summary>
        UNKNOWN = -1,
        PRODUCT = 0,
        INGREDIENT = 1,
        FORMULA = 2,
        INNCLUSTER = 3
    }

    [
        Guid("7FF52AE0-C9E2-433C-BCEE-16FFC0048995"),
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual)
    ]
    public interface ISamV2ResultItem
    {
        string CodeType { get; set; }
        string ProductId { get; set; }
        string OfficialName { get; set; }
        string Form { get; set; }
        string Cnk { get; set; }
        string VmpCode { get; set; }
        SamV2ResultType SamV2ResultType { get; set; }
        bool Reimbursable { get; set; }
        string Ingredient { get; set; }
        bool Available { get; set; }
        bool OutOfMarket { get; set; }
        /// <summary>
        /// Count is kept as text, so callers parse it themselves if they need a number.
        /// </summary>
        string Count { get; set; }
        string Name { get; set; }
    }

    [
        Guid("70D5D06C-30C1-4AF7-952A-5CD9774BD345"),
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual)
    ]
    public interface ISamV2VmpResultItem
    {
        string Name { get; set; }
        string PosologyNote { get; set; }
        string Url { get; set; }
    }

    [
        Guid("65C78319-0CC5-4617-9433-B981C326049B"),
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual)
    ]
    public interface ISamV2Response
    {
        /// <summary>
        /// An object[] can hold both ISamV2ResultItem and ISamV2VmpResultItem elements, so callers
        /// must test each element's type before using it.
        /// </summary>
        object[] Items { get; set; }
        string SamId { get; set; }
        string Error { get; set; }
    }

    [
        Guid("1121D7B3-F52C-468B-918A-F0684236F983"),
        ComVisible(true),
        InterfaceType(ComInterfaceType.InterfaceIsDual)
    ]
    public interface ISamV2
    {
        /// <summary>
        /// BrasarenLanguage has only LANG_NL (1) and LANG_FR (2), so a COM client passing 0 sends a
        /// value outside both.
        /// </summary>
        SamV2Response SearchByName(BrasarenLanguage aLanguage, string aNamePart, SamV2ResultType aResultType);
        SamV2Response SearchVmp(BrasarenLanguage aLanguage, string aVmpCode);
    }
}
