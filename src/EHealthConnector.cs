/*
 * Defines the connector's ErrorCodes enum and the base COM interface with LastError, LastErrorStr
 * and LastFunction. IGenericInsurability extends IEHealthBase, so it exposes these three
 * properties too.
 */
using System;
using System.Runtime.InteropServices;

namespace EHealthConnector
{
/// <summary>
/// Implementation fo the General errors
/// </summary>
    [ComVisible(true)]
    public enum ErrorCodes
    {
        /// <summary>
        /// Zero is the only non-negative member. Every other literal exceeds int.MaxValue, so
        /// unchecked((int)...) is needed to store it, and the result is negative: 0xA0040200
        /// becomes -1610350080.
        /// </summary>
        [ComVisibleAttribute(true)] ERROR_NO_ERROR = 0,
        [ComVisibleAttribute(true)] ERROR_GENERAL = (unchecked((int)0xA0040200)),
        [ComVisibleAttribute(true)] ERROR_EID = (unchecked((int)0xA0040300)),
        [ComVisibleAttribute(true)] ERROR_LOADING_KEYSTORE = (unchecked((int)0xA0040400)),
        /// <summary>
        /// From here the values step by one, from 0xA0040500 to 0xA0040512. A new code should take
        /// the next free value so that existing numbers stay unchanged for COM clients.
        /// </summary>
        [ComVisibleAttribute(true)] ERROR_SOA_00001 = (unchecked((int)0xA0040500)),
        [ComVisibleAttribute(true)] ERROR_SOA_01001 = (unchecked((int)0xA0040501)),
        [ComVisibleAttribute(true)] ERROR_SOA_01002 = (unchecked((int)0xA0040502)),
        [ComVisibleAttribute(true)] ERROR_SOA_02001 = (unchecked((int)0xA0040503)),
        [ComVisibleAttribute(true)] ERROR_SOA_02002 = (unchecked((int)0xA0040504)),
        [ComVisibleAttribute(true)] ERROR_SOA_0300_X = (unchecked((int)0xA0040505)),
        [ComVisibleAttribute(true)] ERROR_SOAP_ETAR = (unchecked((int)0xA0040506)),
        [ComVisibleAttribute(true)] ERROR_XML_ETAR = (unchecked((int)0xA0040507)),
        [ComVisibleAttribute(true)] ERROR_GENERAL_ETAR = (unchecked((int)0xA0040508)),
        [ComVisibleAttribute(true)] ERROR_UNKNOWN_XML_ETAR = (unchecked((int)0xA0040509)),
        [ComVisibleAttribute(true)] ERROR_CONSENT = (unchecked((int)0xA004050A)),
        [ComVisibleAttribute(true)] ERROR_THERLINK = (unchecked((int)0xA004050B)),
        [ComVisibleAttribute(true)] ERROR_GENERAL_MEDSCHEMA = (unchecked((int)0xA004050C)),
        [ComVisibleAttribute(true)] ERROR_SOAP_MEDSCHEMA = (unchecked((int)0xA004050D)),
        [ComVisibleAttribute(true)] ERROR_ATTESTBUSINESSCONNECTOR_EATTEST = (unchecked((int)0xA004050E)),
        [ComVisibleAttribute(true)] ERROR_TECHNICALCONNECTOR_EATTEST = (unchecked((int)0xA004050F)),
        [ComVisibleAttribute(true)] ERROR_OTHER_JAVA_EATTEST = (unchecked((int)0xA0040510)),
        [ComVisibleAttribute(true)] ERROR_GENERAL_EATTEST = (unchecked((int)0xA0040511)),
        [ComVisibleAttribute(true)] ERROR_NO_INVOICINGNUMBER_EATTEST = (unchecked((int)0xA0040512)),
    }


    [ComVisible(true),
Guid("1D00264D-93F9-412D-BBB3-EB65D7C9F90C"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IEHealthBase {
        [ComVisible(true)]
        int LastError { get; set; }
        [ComVisible(true)]
        string LastErrorStr { get; set; }
        [ComVisible(true)]
        string LastFunction { get; set; }

    }
}
