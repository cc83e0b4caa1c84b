/*
 * Maps the COM-facing Sexe enum onto the KMEHR schema's CDSEXvalues enum through one static
 * switch.
 */
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using EHealthConnector.eAttest.TransferObjects;

using EHealthConnector.Common;

namespace EHealthConnector.Common
{
    public class KmehrConversion
    {

        /// <summary>
        /// Each named Sexe member maps to the value of the same name. The default branch catches
        /// any integer cast to Sexe outside 0–4, for example (Sexe)7 from a COM caller, and yields
        /// UNKNOWN.
        /// </summary>
        public static CDSEXvalues getSexValue(Sexe sex)
        {
            switch (sex)
            {
                case Sexe.FEMALE:
                    return CDSEXvalues.FEMALE;
                case Sexe.MALE:
                    return CDSEXvalues.MALE;
                case Sexe.CHANGED:
                    return CDSEXvalues.CHANGED;
                case Sexe.UNDEFINED:
                    return CDSEXvalues.UNDEFINED;
                case Sexe.UNKNOWN:
                    return CDSEXvalues.UNKNOWN;
                default:
                    return CDSEXvalues.UNKNOWN;
            }
        }
    }

}
