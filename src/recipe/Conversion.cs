/*
 * Translates the program's own enum values for drug route, periodicity, administration unit and
 * day period into the codes used with the KMEHR types: three methods return strings, and one
 * returns a CDDAYPERIODvalues member. The class has no fields, so its methods share no state, need
 * no call order and always give the same result for the same input. Each method is one switch with
 * a case for every value it maps. Any other value falls to a default branch, which returns an
 * empty string in the string methods and AFTERBREAKFAST in the day-period method.
 */
using System;
using be.fgov.ehealth.standards.kmehr.cd.v1;

namespace EHealthConnector.recipe;

/// <summary>
/// Holds only stateless lookups, so one instance can serve any number of conversions, and callers
/// can create a new instance wherever one is needed.
/// </summary>
internal class Conversion
{
    /// <summary>
    /// Returns the five-digit, zero-padded code string for a drug route, for example IN_HET_OOR
    /// gives "00001" and VAGINAAL gives "00073". Values not listed give an empty string.
    /// </summary>
    public String GetDrugRouteString(DrugRoute aDrugroute)
    {
        // Each case returns directly, so there is no fall-through and no case after a match is
        // ever evaluated.
        switch (aDrugroute)
        {
            // NONE still produces a real code, "00000", so a route of NONE never becomes the empty
            // string that the default branch returns.
            case DrugRoute.NONE:
                return "00000";

            case DrugRoute.IN_HET_OOR:
                return "00001";

            case DrugRoute.OP_DE_HUID:
                return "00002";

            case DrugRoute.DERM_RECT:
                return "00003";

            case DrugRoute.DERM_VAG:
                return "00004";

            case DrugRoute.INSPUITING_BUITEN_HET_HERSENVLIES:
                return "00005";

            case DrugRoute.E_DUR_I_THEC_LOKAAL:
                return "00006";

            case DrugRoute.E_DUR_LOKAAL:
                return "00007";

            case DrugRoute.IN_DE_LUCHTPIJP:
                return "00008";

            case DrugRoute.INBRENGEN_IN_DE_BAARMOEDERHALS:
                return "00009";

            case DrugRoute.INSPUITING_IN_EEN_SLAGADER:
                return "00010";

            case DrugRoute.INSPUITING_IN_DE_PENIS:
                return "00011";

            case DrugRoute.INSPUITING_IN_DE_HUID:
                return "00012";

            case DrugRoute.INSPUITING_IN_EEN_SPIER:
                return "00013";

            case DrugRoute.MI_THEC_E_DUR_SC:
                return "00014";

            case DrugRoute.MIV:
                return "00015";

            case DrugRoute.MIV_INF:
                return "00016";

            case DrugRoute.MIV_INF_E_DUR_SC:
                return "00017";

            case DrugRoute.MIV_INF_I_ARTER_I_THEC:
                return "00018";

            case DrugRoute.MIV_INF_I_ARTER_LOKAAL_SC:
                return "00019";

            case DrugRoute.MIV_INF_I_THEC:
                return "00020";

            case DrugRoute.MIV_INF_RECT:
                return "00021";

            // The cases are not in code order: MIV_INHAL is listed here but returns "00023", while
            // MIV_INF_SC below returns "00022". A switch matches by value, so the position of a
            // case has no effect, and only the returned string matters when you edit this table.
            case DrugRoute.MIV_INHAL:
                return "00023";

            case DrugRoute.MIV_INF_SC:
                return "00022";

            case DrugRoute.MIV_LOKAAL:
                return "00024";

            case DrugRoute.MIV_OR:
                return "00025";

            case DrugRoute.MIV_RECT:
                return "00026";

            case DrugRoute.MIVSC:
                return "00027";

            case DrugRoute.M_INF:
                return "00028";

            case DrugRoute.M_INF_LOKAAL:
                return "00029";

            case DrugRoute.M_LOKAAL:
                return "00030";

            case DrugRoute.M_LOKAAL_RECT:
                return "00031";

            case DrugRoute.MSC:
                return "00032";

            case DrugRoute.INSPUITING_IN_HET_RUGGENMERG:
                return "00033";

            case DrugRoute.INBRENGEN_IN_DE_BAARMOEDER:
                return "00034";

            case DrugRoute.INSPUITING_IN_EEN_ADER:
                return "00035";

            case DrugRoute.VE_DUR_LOKAAL:
                return "00036";

            case DrugRoute.VI_ARTER_I_VES:
                return "00037";

            case DrugRoute.V_PERF:
                return "00038";

            case DrugRoute.V_PERF_P_DUR:
                return "00039";

            case DrugRoute.V_PERF_I_ARTER:
                return "00040";

            case DrugRoute.V_PERF_I_THEC_SC:
                return "00041";

            case DrugRoute.V_PERF_INHAL:
                return "00042";

            case DrugRoute.V_PERF_SC:
                return "00043";

            case DrugRoute.VSC:
                return "00044";

            case DrugRoute.IN_DE_URINEBLAAS:
                return "00045";

            case DrugRoute.INFUUS:
                return "00046";

            // The same reordering occurs here: PERF_SC returns "00048" and the following
            // PERF_I_VES returns "00047". Reordering these cases does not change any result.
            case DrugRoute.PERF_SC:
                return "00048";

            case DrugRoute.PERF_I_VES:
                return "00047";

            case DrugRoute.INHALATIE:
                return "00049";

            case DrugRoute.INHAL_NAS_LOCAL:
                return "00050";

            case DrugRoute.INSPUITING:
                return "00051";

            case DrugRoute.OP_DE_LIPPEN:
                return "00052";

            case DrugRoute.LOKAAL:
                return "00053";

            case DrugRoute.OP_HET_SLIJMVLIES:
                return "00054";

            case DrugRoute.IN_DE_NEUS:
                return "00055";

            case DrugRoute.IN_DE_OGEN:
                return "00056";

            case DrugRoute.OPHT_AURIC:
                return "00057";

            case DrugRoute.OPHT_AURIC_NAS:
                return "00058";

            case DrugRoute.OPHT_AURIC_NAS_LOCAL:
                return "00059";

            case DrugRoute.INNEMEN:
                return "00060";

            case DrugRoute.OR_BUCCO_PHAR_DERM:
                return "00061";

            case DrugRoute.OR_RECT:
                return "00062";

            case DrugRoute.OR_SL:
                return "00063";

            case DrugRoute.IN_DE_KEEL:
                return "00064";

            case DrugRoute.BUCCO_PHAR_DERM:
                return "00065";

            case DrugRoute.IN_DE_KEEL_EN_IN_DE_NEUS:
                return "00066";

            case DrugRoute.ANAAL_OPSTEKEN:
                return "00067";

            case DrugRoute.ONDERHUIDSE_INSPUITING:
                return "00068";

            case DrugRoute.SCI_DERM:
                return "00069";

            case DrugRoute.ONDER_DE_TONG:
                return "00070";

            case DrugRoute.OP_DE_TANDEN:
                return "00071";

            case DrugRoute.IN_DE_URINELEIDER:
                return "00072";

            case DrugRoute.VAGINAAL:
                return "00073";

            // Any DrugRoute value without a case, such as an integer cast to the enum outside the
            // listed members, yields "". The empty string is distinct from every listed code,
            // including NONE's "00000", so callers can tell an unmapped route apart.
            default:
                return "";

        }
    }



/// <summary>
/// Returns a short letter code for a periodicity, for example PER_DAY gives "D" and PER_2DAYS gives
/// "DT". Values not listed give an empty string. As with the other string methods, the result comes
/// from a direct lookup, not from arithmetic on the period length.
/// </summary>
public String GetPeriodicityString(Periodicity aPeriodicity)
    {
        switch (aPeriodicity)
        {
            // Periods under a day return codes that start with "U", with PER_HOUR as the bare "U".
            // The day, week, month and year ranges follow with "D", "W", "M" and "J" codes.
            case Periodicity.PER_HALF_HOUR:
                return "UH";

            case Periodicity.PER_HOUR:
                return "U";

            case Periodicity.PER2_HOURS:
                return "UT";

            case Periodicity.PER3_HOURS:
                return "UD";

            case Periodicity.PER4_HOURS:
                return "UV";

            case Periodicity.PER6_HOURS:
                return "UZ";

            case Periodicity.PER8_HOURS:
                return "UA";

            case Periodicity.PER12_HOURS:
                return "UW";

            case Periodicity.PER_DAY:
                return "D";

            case Periodicity.PER_2DAYS:
                return "DT";

            case Periodicity.PER_3DAYS:
                return "DD";

            case Periodicity.PER_4DAYS:
                return "DV";

            case Periodicity.PER_5DAYS:
                return "DQ";

            case Periodicity.PER_6DAYS:
                return "DZ";

            // PER_7DAYS returns the week code "W", not a "D"-prefixed code, so seven days and one
            // week share one result. PER_8DAYS then returns to the "D" family with "DA".
            case Periodicity.PER_7DAYS:
                return "W";

            case Periodicity.PER_8DAYS:
                return "DA";

            case Periodicity.PER_9DAYS:
                return "DN";

            case Periodicity.PER_10DAYS:
                return "DX";

            case Periodicity.PER_11DAYS:
                return "DE";

            case Periodicity.PER_12DAYS:
                return "DW";

            case Periodicity.PER2_WEEKS:
                return "WT";

            case Periodicity.PER3_WEEKS:
                return "WD";

            case Periodicity.PER4_WEEKS:
                return "WV";

            // PER_MONTH is placed among the week cases and returns "M". Case order has no effect
            // on the result, so its position does not matter.
            case Periodicity.PER_MONTH:
                return "M";

            case Periodicity.PER5_WEEKS:
                return "WQ";

            case Periodicity.PER6_WEEKS:
                return "WZ";

            case Periodicity.PER7_WEEKS:
                return "WS";

            case Periodicity.PER8_WEEKS:
                return "WA";

            case Periodicity.PER2_MONTHS:
                return "MT";

            case Periodicity.PER9_WEEKS:
                return "WN";

            case Periodicity.PER10_WEEKS:
                return "WX";

            case Periodicity.PER11_WEEKS:
                return "WE";

            case Periodicity.PER12_WEEKS:
                return "WW";

            case Periodicity.PER3_MONTHS:
                return "MD";

            case Periodicity.PER4_MONTHS:
                return "MV";

            case Periodicity.PER5_MONTHS:
                return "MQ";

            case Periodicity.PER24_WEEKS:
                return "WP";

            // PER6_MONTHS returns "MZ2" and PER_HALF_YEAR returns "JH2". These are the only
            // three-character results in this method, so code that handles the returned string
            // cannot rely on a fixed length.
            case Periodicity.PER6_MONTHS:
                return "MZ2";

            case Periodicity.PER_HALF_YEAR:
                return "JH2";

            case Periodicity.PER7_MONTHS:
                return "MS";

            case Periodicity.PER8_MONTHS:
                return "MA";

            case Periodicity.PER9_MONTHS:
                return "MN";

            case Periodicity.PER10_MONTHS:
                return "MX";

            case Periodicity.PER11_MONTHS:
                return "ME";

            // PER_YEAR returns the bare "J", like PER_DAY's "D" and PER_MONTH's "M". Multi-year
            // periods then add a second letter, for example PER2_YEARS gives "JT".
            case Periodicity.PER_YEAR:
                return "J";

            case Periodicity.PER18_MONTHS:
                return "MC";

            case Periodicity.PER2_YEARS:
                return "JT";

            case Periodicity.PER3_YEARS:
                return "JD";

            case Periodicity.PER4_YEARS:
                return "JV";

            case Periodicity.PER5_YEARS:
                return "JQ";

            case Periodicity.PER6_YEARS:
                return "JZ";

            // Any Periodicity value without a case, for instance a value that lies between the
            // listed periods, returns "". No listed case returns an empty string, so the empty
            // result marks an unmapped input.
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns the code string for an administration unit. The result has two different forms, so
    /// callers cannot assume either a numeric or a text format.
    /// </summary>
    public string GetAdministrationUnitString(AdministrationUnit aAdministrationUnit)
    {
        switch (aAdministrationUnit)
        {
            // The first thirty cases, from AU5_ML through AU_ZAKJE, return five-digit zero-padded
            // strings from "00001" to "00030", in case order.
            case AdministrationUnit.AU5_ML:
                return "00001";

            case AdministrationUnit.AU_AMPULE:
                return "00002";

            case AdministrationUnit.AU_AANBRENGEN:
                return "00003";

            case AdministrationUnit.AU_CAPSULE:
                return "00004";

            case AdministrationUnit.AU_TABLET:
                return "00005";

            case AdministrationUnit.AU_DOSIS:
                return "00006";

            case AdministrationUnit.AU_DRUPPEL:
                return "00007";

            case AdministrationUnit.AU_FLESJE:
                return "00008";

            case AdministrationUnit.AU_IMPLANTAAT:
                return "00009";

            case AdministrationUnit.AU_INFUUS:
                return "00010";

            case AdministrationUnit.AU_INHALATIE:
                return "00011";

            case AdministrationUnit.AU_INBRENGEN:
                return "00012";

            case AdministrationUnit.AU_KAUWGOM:
                return "00013";

            case AdministrationUnit.AU_KOMPRES:
                return "00014";

            case AdministrationUnit.AU_LAVEMENT:
                return "00015";

            case AdministrationUnit.AU_ML:
                return "00016";

            case AdministrationUnit.AU_OVULE:
                return "00017";

            case AdministrationUnit.AU_PAREL:
                return "00018";

            case AdministrationUnit.AU_PASTILLE:
                return "00019";

            case AdministrationUnit.AU_PLEISTER:
                return "00020";

            case AdministrationUnit.AU_PATROON:
                return "00021";

            case AdministrationUnit.AU_PEN:
                return "00022";

            case AdministrationUnit.AU_PUFF:
                return "00023";

            case AdministrationUnit.AU_SPONS:
                return "00024";

            case AdministrationUnit.AU_STYLO:
                return "00025";

            case AdministrationUnit.AU_ZETPIL:
                return "00026";

            case AdministrationUnit.AU_TUBE:
                return "00027";

            case AdministrationUnit.AU_WIEK:
                return "00028";

            case AdministrationUnit.AU_ZAK:
                return "00029";

            case AdministrationUnit.AU_ZAKJE:
                return "00030";

            // From here on the cases return short text strings instead of numbers, for example
            // AU_CENTIMETER gives "cm" and AU_MILLIGRAM_PER_MILLILITER gives "mg/ml". Some of
            // these contain "/" characters.
            case AdministrationUnit.AU_CENTIMETER:
                return "cm";

            case AdministrationUnit.AU_DRUPPELS_PER_MINUUT:
                return "dropsperminute";

            case AdministrationUnit.AU_GRAM:
                return "gm";

            case AdministrationUnit.AU_INTERNATIONALE_EENHEDEN:
                return "internationalunits";

            case AdministrationUnit.AU_MICROGRAM_PER_UUR:
                return "mck/h";

            case AdministrationUnit.AU_MICROGRAM_PER_KILOGRAM_PER_MINUUT:
                return "mck/kg/minute";

            case AdministrationUnit.AU_MAAT:
                return "measure";

            case AdministrationUnit.AU_MILLIGRAM_PER_UUR:
                return "mg/h";

            case AdministrationUnit.AU_MILLILITER_PER_UUR:
                return "ml/h";

            case AdministrationUnit.AU_EETLEPEL:
                return "tbl";

            case AdministrationUnit.AU_KOFFIELEPEL:
                return "tsp";

            case AdministrationUnit.AU_EENHEDEN_PER_UUR:
                return "unt/h";

            // AU_MILLIGRAM returns "mg", which differs from AU_MILLIGRAM_PER_UUR's "mg/h" and
            // AU_MILLIGRAM_PER_MILLILITER's "mg/ml". Each unit therefore gets its own string, and
            // no unit shares a code with another.
            case AdministrationUnit.AU_MILLIGRAM:
                return "mg";

            case AdministrationUnit.AU_MILLIGRAM_PER_MILLILITER:
                return "mg/ml";

            // Any unit without a case returns "". No listed unit maps to an empty string, so an
            // empty result always means the input had no mapping.
            default:
                return "";
        }
    }

    /// <summary>
    /// Maps the program's Dayperiods value onto the CDDAYPERIODvalues member of the same name, one
    /// to one for the fourteen listed cases, for example MORNING gives MORNING. Unlike the string
    /// methods, it always returns a member, because an enum result has no empty value.
    /// </summary>
    public CDDAYPERIODvalues GetDayperiods(Dayperiods aDayperiods)
    {
        switch (aDayperiods)
        {
            // Each case returns the target member with the same name. Adding a Dayperiods member
            // therefore needs a new case here, or it falls through to the default.
            case Dayperiods.AFTERBREAKFAST:
                return CDDAYPERIODvalues.AFTERBREAKFAST;

            case Dayperiods.AFTERDINNER:
                return CDDAYPERIODvalues.AFTERDINNER;

            case Dayperiods.AFTERLUNCH:
                return CDDAYPERIODvalues.AFTERLUNCH;

            case Dayperiods.BEFOREBREAKFAST:
                return CDDAYPERIODvalues.BEFOREBREAKFAST;

            case Dayperiods.BEFOREDINNER:
                return CDDAYPERIODvalues.BEFOREDINNER;

            case Dayperiods.BEFORELUNCH:
                return CDDAYPERIODvalues.BEFORELUNCH;

            case Dayperiods.BETWEENBREAKFASTANDLUNCH:
                return CDDAYPERIODvalues.BETWEENBREAKFASTANDLUNCH;

            case Dayperiods.BETWEENDINNERANDSLEEP:
                return CDDAYPERIODvalues.BETWEENDINNERANDSLEEP;

            case Dayperiods.BETWEENLUNCHANDDINNER:
                return CDDAYPERIODvalues.BETWEENLUNCHANDDINNER;

            case Dayperiods.DURINGBREAKFAST:
                return CDDAYPERIODvalues.DURINGBREAKFAST;

            case Dayperiods.DURINGDINNER:
                return CDDAYPERIODvalues.DURINGDINNER;

            case Dayperiods.DURINGLUNCH:
                return CDDAYPERIODvalues.DURINGLUNCH;

            case Dayperiods.MORNING:
                return CDDAYPERIODvalues.MORNING;

            case Dayperiods.THEHOUROFSLEEP:
                return CDDAYPERIODvalues.THEHOUROFSLEEP;

            // Unmapped values return AFTERBREAKFAST, which is the same result as a real
            // AFTERBREAKFAST input. After this call, a caller cannot tell an unknown day period
            // apart from an actual AFTERBREAKFAST.
            default:
                return CDDAYPERIODvalues.AFTERBREAKFAST;
        }
    }
    }
