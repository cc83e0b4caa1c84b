/*
 * Defines the COM-visible enums the recipe interfaces use for units, day periods, routes,
 * durations, item kinds, periodicity, regime methods, temporality and weekdays. No member has an
 * explicit value, so each member's integer is its position counted from 0. That integer is what
 * COM clients pass and store. Inserting, removing or reordering a member shifts every later number
 * and changes what stored values mean, so new members go at the end. Each enum has a fixed Guid
 * for its COM type identity.
 */
using System;

namespace EHealthConnector.recipe
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("8E95C281-6105-42F7-BC00-C64CE5B5D2FA")]
    public enum AdministrationUnit
    {
        AU5_ML,
        AU_AMPULE,
        AU_AANBRENGEN,
        AU_CAPSULE,
        AU_TABLET,
        AU_DOSIS,
        AU_DRUPPEL,
        AU_FLESJE,
        AU_IMPLANTAAT,
        AU_INFUUS,
        AU_INHALATIE,
        AU_INBRENGEN,
        AU_KAUWGOM,
        AU_KOMPRES,
        AU_LAVEMENT,
        AU_ML,
        AU_OVULE,
        AU_PAREL,
        AU_PASTILLE,
        AU_PLEISTER,
        AU_PATROON,
        AU_PEN,
        AU_PUFF,
        AU_SPONS,
        AU_STYLO,
        AU_ZETPIL,
        AU_TUBE,
        AU_WIEK,
        AU_ZAK,
        AU_ZAKJE,
        AU_CENTIMETER,
        AU_DRUPPELS_PER_MINUUT,
        AU_GRAM,
        AU_INTERNATIONALE_EENHEDEN,
        AU_MICROGRAM_PER_UUR,
        AU_MICROGRAM_PER_KILOGRAM_PER_MINUUT,
        AU_MAAT,
        AU_MILLIGRAM_PER_UUR,
        AU_MILLILITER_PER_UUR,
        AU_EETLEPEL,
        AU_KOFFIELEPEL,
        AU_EENHEDEN_PER_UUR,
        AU_MILLIGRAM,
        AU_MILLIGRAM_PER_MILLILITER
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E5BB5E45-C97B-4D8B-90C1-DAC8D8D7D809")]
    public enum DayTimeMethod
    {
        TIJD,
        DAYTIME
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("747A1668-002E-4D30-BAE9-87FCB0EB4EF6")]
    public enum Dayperiods
    {
        AFTERBREAKFAST,
        AFTERDINNER,
        AFTERLUNCH,
        BEFOREBREAKFAST,
        BEFOREDINNER,
        BEFORELUNCH,
        BETWEENBREAKFASTANDLUNCH,
        BETWEENDINNERANDSLEEP,
        BETWEENLUNCHANDDINNER,
        DURINGBREAKFAST,
        DURINGDINNER,
        DURINGLUNCH,
        MORNING,
        THEHOUROFSLEEP
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("59478D8F-21EA-499D-946E-0DA1CF8D0A09")]
    public enum DrugRoute
    {
        NONE,
        IN_HET_OOR,
        OP_DE_HUID,
        DERM_RECT,
        DERM_VAG,
        INSPUITING_BUITEN_HET_HERSENVLIES,
        E_DUR_I_THEC_LOKAAL,
        E_DUR_LOKAAL,
        IN_DE_LUCHTPIJP,
        INBRENGEN_IN_DE_BAARMOEDERHALS,
        INSPUITING_IN_EEN_SLAGADER,
        INSPUITING_IN_DE_PENIS,
        INSPUITING_IN_DE_HUID,
        INSPUITING_IN_EEN_SPIER,
        MI_THEC_E_DUR_SC,
        MIV,
        MIV_INF,
        MIV_INF_E_DUR_SC,
        MIV_INF_I_ARTER_I_THEC,
        MIV_INF_I_ARTER_LOKAAL_SC,
        MIV_INF_I_THEC,
        MIV_INF_RECT,
        MIV_INHAL,
        MIV_INF_SC,
        MIV_LOKAAL,
        MIV_OR,
        MIV_RECT,
        MIVSC,
        M_INF,
        M_INF_LOKAAL,
        M_LOKAAL,
        M_LOKAAL_RECT,
        MSC,
        INSPUITING_IN_HET_RUGGENMERG,
        INBRENGEN_IN_DE_BAARMOEDER,
        INSPUITING_IN_EEN_ADER,
        VE_DUR_LOKAAL,
        VI_ARTER_I_VES,
        V_PERF,
        V_PERF_P_DUR,
        V_PERF_I_ARTER,
        V_PERF_I_THEC_SC,
        V_PERF_INHAL,
        V_PERF_SC,
        VSC,
        IN_DE_URINEBLAAS,
        INFUUS,
        PERF_SC,
        PERF_I_VES,
        INHALATIE,
        INHAL_NAS_LOCAL,
        INSPUITING,
        OP_DE_LIPPEN,
        LOKAAL,
        OP_HET_SLIJMVLIES,
        IN_DE_NEUS,
        IN_DE_OGEN,
        OPHT_AURIC,
        OPHT_AURIC_NAS,
        OPHT_AURIC_NAS_LOCAL,
        INNEMEN,
        OR_BUCCO_PHAR_DERM,
        OR_RECT,
        OR_SL,
        IN_DE_KEEL,
        BUCCO_PHAR_DERM,
        IN_DE_KEEL_EN_IN_DE_NEUS,
        ANAAL_OPSTEKEN,
        ONDERHUIDSE_INSPUITING,
        SCI_DERM,
        ONDER_DE_TONG,
        OP_DE_TANDEN,
        IN_DE_URINELEIDER,
        VAGINAAL
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("2B05E15A-823B-43CF-AE87-E42039934E6E")]
    public enum Duration
    {
        DAG,
        WEEK
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("9B11E3B7-5380-4AE7-8909-808E7A3314DB")]
    public enum Items
    {
        MEDICINALPRODUC,
        SUBSTANCEPRODUC,
        COMPOUNDPRESCRIPTION
    }

    /// <summary>
    /// Apart from NONE at the end, members run from shortest to longest interval, mixing weeks and
    /// months. For example, PER4_WEEKS is 22, PER_MONTH is 23 and PER5_WEEKS is 24.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("6C37D469-97C5-43F7-9113-AF20215D70F7")]
    public enum Periodicity
    {
        /// <summary>
        /// Values run 0 to 51 and NONE is last at 51, so an unset field reads as PER_HALF_HOUR,
        /// not NONE.
        /// </summary>
        PER_HALF_HOUR,
        PER_HOUR,
        PER2_HOURS,
        PER3_HOURS,
        PER4_HOURS,
        PER6_HOURS,
        PER8_HOURS,
        PER12_HOURS,
        PER_DAY,
        PER_2DAYS,
        PER_3DAYS,
        PER_4DAYS,
        PER_5DAYS,
        PER_6DAYS,
        PER_7DAYS,
        PER_8DAYS,
        PER_9DAYS,
        PER_10DAYS,
        PER_11DAYS,
        PER_12DAYS,
        PER2_WEEKS,
        PER3_WEEKS,
        PER4_WEEKS,
        PER_MONTH,
        PER5_WEEKS,
        PER6_WEEKS,
        PER7_WEEKS,
        PER8_WEEKS,
        PER2_MONTHS,
        PER9_WEEKS,
        PER10_WEEKS,
        PER11_WEEKS,
        PER12_WEEKS,
        PER3_MONTHS,
        PER4_MONTHS,
        PER5_MONTHS,
        PER24_WEEKS,
        PER6_MONTHS,
        PER_HALF_YEAR,
        PER7_MONTHS,
        PER8_MONTHS,
        PER9_MONTHS,
        PER10_MONTHS,
        PER11_MONTHS,
        PER_YEAR,
        PER18_MONTHS,
        PER2_YEARS,
        PER3_YEARS,
        PER4_YEARS,
        PER5_YEARS,
        PER6_YEARS,
        NONE
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("81255762-B88E-4A56-95D5-994E8239F4DF")]
    public enum RegimeElementMethod
    {
        WEEKDAG,
        DATE,
        DAGNUMMER,
        NONE
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("AD165B4E-12F7-4FD3-9FA2-5F168AC65D0D")]
    public enum Temporality
    {
        ACUTE,
        CHRONIC,
        ONESHOT,
        REACTIVATION,
        REMISSION,
        SUBACUTE
    }

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("2E6169C0-8690-48C6-B196-E9D91375C9EF")]
    public enum Weekdagen
    {
        MONDAY,
        TUESDAY,
        WEDNESDAY,
        THURSDAY,
        FRIDAY,
        SATERDAY,
        SUNDAY
    }
}
