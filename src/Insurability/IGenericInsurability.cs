/*
 * Declares the COM contract for an insurability lookup. Input properties sit beside two
 * GetInsurability overloads: one keyed by a patient Inss, the other by mutuality and RegNrWithMut.
 * Both overloads also take a request type, a contact type and a start and stop date. Results are
 * read from get-only output properties, including an IGeneralSituation with its transfers and an
 * array of insurability items. Each enum fixes its numeric values for COM and ends with an UNKNOWN
 * member.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;
using EHealthConnector.Connector;

namespace EHealthConnector.Insurability
{

    [ComVisible(true),
    Guid("DE737E7D-BB0B-4D1B-8531-AFB5D5EF9BBF")]
    public enum ERequestType
    {
        RT_INFORMATION = 0,
        RT_INVOICING = 1,
        RT_UNKNOWN = 2
    }

    [ComVisible(true),
    Guid("2F10442D-1DDC-4448-9510-1F43F652AAD0")]
    public enum EContactType
    {
        CT_AMBULATORY_CARE = 0,
        CT_HOSPITALIZED_FOR_DAY = 1,
        CT_HOSPITALIZED_ELSEWHERE = 2,
        CT_OTHER = 3,
        CT_UNKNOWN = 4
    }
    [ComVisible(true),
    Guid("0311B632-3AE9-4AA8-98AA-D741964E009D")]
    public enum EEventType
    {
        ET_CHANGE_DURING = 0,
        ET_MUTIPLE = 1,
        ET_CLOSED_BEFORE = 2,
        ET_START_LATER = 3,
        ET_UNKNOWN = 4
    }

    [ComVisible(true),
    Guid("2C0EB347-2B64-46AD-8EF0-3CE3DC63EE66")]
    public enum EDirectionType
    {
        DT_TO_OTHER_IO = 0,
        DT_FROM_OTHER_IO = 1,
        DT_UNKNOWN = 2
    }

    /// <summary>
    /// Separate from Common.Sexe. Here 2 is S_UNKNOWN, while in Sexe 2 is CHANGED, so converting
    /// between the two by integer value would mislabel.
    /// </summary>
    [ComVisible(true),
    Guid("B9AEC1D5-0AEA-40F6-AF79-E484EE03648C")]
    public enum ESex
    {
        S_FEMALE = 0,
        S_MALE = 1,
        S_UNKNOWN = 2
    };

    [ComVisible(true),
    Guid("576F2B8C-52CC-454B-947D-83E98D46B5E3"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IGeneralSituation
    {
        EEventType Event { get;}

        Transfer[] TransferList {get; }
    };

    [ComVisible(true),
    Guid("337F633F-F06E-4782-903C-ABF90E9A3A81"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ITransfer
    {
        EDirectionType Direction { get; }
        System.DateTime DateTransfer {get; }
        string Vi { get; }
    };

    /// <summary>
    /// With no InterfaceType attribute, the interop default of a dual interface applies, the same
    /// as the attributed interfaces here.
    /// </summary>
    [ComVisible(true),
    Guid("AC2015A5-B57B-4E64-9620-9672124D3728")]
    public interface IInsurabilityItem
    {
        string RegNrWithMut { get; }

        string Mutuality { get; }

        System.DateTime PeriodStart { get; }

        System.DateTime PeriodEnd { get; }

        string Ct1 { get; }

        string Ct2 { get; }

        string PaymentApproval { get; }

        System.DateTime InsDate { get; }
    }

    [ComVisible(true),
    Guid("4FD96160-6ED1-412B-A05E-F21870597868"),
    InterfaceType(ComInterfaceType.InterfaceIsDual)]

    public interface IGenericInsurability : IEHealthBase
    {
        //-- In
        string InssPatient { get; set; }
        /// <summary>
        /// Together with InssPatient, these inputs match the two overloads: the Inss for the first,
        /// and mutuality plus RegNrWithMut for the second.
        /// </summary>
        string RequestMutuality { get; set; }
        string RequestRegNrWithMut { get; set; }

        //-- Out
        string FirstName { get; }
        string LastName { get; }
        DateTime Birthday { get; }
        DateTime Deceased { get; }
        ESex Sex { get; }
        /// <summary>
        /// This is the only property among the outputs that also has a setter.
        /// </summary>
        String NihiiDentist { get; set; }
        GeneralSituation GenSituation { get; }

        bool PaymentByIo { get; }

        bool SpecialSocialCategory { get; }

        string Hospital { get; }

        DateTime AdmissionDate { get; }

        string AdmissionService { get; }

        bool IsTruncated { get; }

        InsurabilityItem[] InsItemList { get; }

        DateTime StartDate { get; }

        DateTime StopDate { get;}

        ERequestType RequestType { get;}

        EContactType ContactType { get;}

        /// <summary>
        /// Returns void, so callers read results from the output properties and the inherited
        /// LastError members afterwards.
        /// </summary>
        void GetInsurability(
            string aPatientInss,
            ERequestType aRequestType,
            EContactType aContactType,
            DateTime aStartPeriod,
            DateTime aStopPeriod);

        /// <summary>
        /// COM has no overloading, so the interop exporter publishes this overload under a distinct
        /// name, such as GetInsurability_2.
        /// </summary>
        void GetInsurability(
            string aMutuality,
            string aRegNrWithMut,
            ERequestType aRequestType,
            EContactType aContactType,
            DateTime aStartPeriod,
            DateTime aStopPeriod);
    };

}
