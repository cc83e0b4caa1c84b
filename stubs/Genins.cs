// Stand-in for the connector's genins module (builders, domain, service), the genericinsurability protocol and core types, and an in-process replacement of the insurability service that answers from the register in data/insurability.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using be.ehealth.businessconnector.genins.domain;
using be.ehealth.technicalconnector.service.sts.security;
using be.fgov.ehealth.genericinsurability.core.v1;
using be.fgov.ehealth.genericinsurability.protocol.v1;
using javax.xml.ws.soap;
using Newtonsoft.Json;
using JodaDateTime = org.joda.time.DateTime;

namespace be.fgov.ehealth.genericinsurability.core.v1
{
    public class SexType : java.lang.Enum
    {
        private SexType(string aValue) : base(aValue) { }
        public static readonly SexType MALE = new SexType("male");
        public static readonly SexType FEMALE = new SexType("female");
    }

    public class EventType : java.lang.Enum
    {
        private EventType(string aValue) : base(aValue) { }
        public static readonly EventType CHANGE_DURING = new EventType("change-during");
        public static readonly EventType MULTIPLE = new EventType("multiple");
        public static readonly EventType CLOSED_BEFORE = new EventType("closed-before");
        public static readonly EventType START_LATER = new EventType("start-later");
    }

    public class TransferDirectionType : java.lang.Enum
    {
        private TransferDirectionType(string aValue) : base(aValue) { }
        public static readonly TransferDirectionType TO_OTHER_IO = new TransferDirectionType("to-other-io");
        public static readonly TransferDirectionType FROM_OTHER_IO = new TransferDirectionType("from-other-io");
    }

    public class InsurabilityRequestTypeType : java.lang.Enum
    {
        private InsurabilityRequestTypeType(string aValue) : base(aValue) { }
        public static readonly InsurabilityRequestTypeType INFORMATION = new InsurabilityRequestTypeType("information");
        public static readonly InsurabilityRequestTypeType INVOICING = new InsurabilityRequestTypeType("invoicing");
    }

    public class InsurabilityContactTypeType : java.lang.Enum
    {
        private InsurabilityContactTypeType(string aValue) : base(aValue) { }
        public static readonly InsurabilityContactTypeType AMBULATORY_CARE = new InsurabilityContactTypeType("ambulatory-care");
        public static readonly InsurabilityContactTypeType HOSPITALIZED_FOR_DAY = new InsurabilityContactTypeType("hospitalized-for-day");
        public static readonly InsurabilityContactTypeType HOSPITALIZED_ELSEWHERE = new InsurabilityContactTypeType("hospitalized-elsewhere");
        public static readonly InsurabilityContactTypeType OTHER = new InsurabilityContactTypeType("other");
    }

    public class PeriodType
    {
        public JodaDateTime PeriodStart { get; set; }
        public JodaDateTime PeriodEnd { get; set; }
        public JodaDateTime getPeriodStart() => PeriodStart;
        public JodaDateTime getPeriodEnd() => PeriodEnd;
    }

    public class CareReceiverIdType
    {
        public string Inss { get; set; }
        public string RegNrWithMut { get; set; }
        public string Mutuality { get; set; }
        public string getRegNrWithMut() => RegNrWithMut;
        public string getMutuality() => Mutuality;
    }

    public class CareReceiverDetailType
    {
        public string Inss { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public JodaDateTime Birthday { get; set; }
        public JodaDateTime Deceased { get; set; }
        public SexType Sex { get; set; }
        public string getInss() => Inss;
        public string getFirstName() => FirstName;
        public string getLastName() => LastName;
        public JodaDateTime getBirthday() => Birthday;
        public JodaDateTime getDeceased() => Deceased;
        public SexType getSex() => Sex;
    }

    public class InsurabilityRequestDetailType
    {
        public PeriodType Period { get; set; }
        public InsurabilityRequestTypeType InsurabilityRequestType { get; set; }
        public InsurabilityContactTypeType InsurabilityContactType { get; set; }
        public PeriodType getPeriod() => Period;
        public InsurabilityRequestTypeType getInsurabilityRequestType() => InsurabilityRequestType;
        public InsurabilityContactTypeType getInsurabilityContactType() => InsurabilityContactType;
    }

    public class TransferType
    {
        public TransferDirectionType Direction { get; set; }
        public string InsuranceOrg { get; set; }
        public JodaDateTime TransferDate { get; set; }
        public TransferDirectionType getDirection() => Direction;
        public string getInsuranceOrg() => InsuranceOrg;
        public JodaDateTime getTransferDate() => TransferDate;
    }

    public class GeneralSituationType
    {
        public EventType Event { get; set; }
        public java.util.List Transfers { get; } = new java.util.ArrayList();
        public EventType getEvent() => Event;
        public java.util.List getTransfers() => Transfers;
    }

    public class HospitalizedType
    {
        public string Hospital { get; set; }
        public JodaDateTime AdmissionDate { get; set; }
        public string AdmissionService { get; set; }
        public string getHospital() => Hospital;
        public JodaDateTime getAdmissionDate() => AdmissionDate;
        public string getAdmissionService() => AdmissionService;
    }

    public class PaymentType
    {
        public bool PaymentByIo { get; set; }
        public java.lang.Boolean SpecialSocialCategory { get; set; }
        public bool isPaymentByIo() => PaymentByIo;
        public java.lang.Boolean isSpecialSocialCategory() => SpecialSocialCategory;
    }

    public class InsurabilityItemType
    {
        public string RegNrWithMut { get; set; }
        public string Mutuality { get; set; }
        public PeriodType Period { get; set; }
        public string CT1 { get; set; }
        public string CT2 { get; set; }
        public string PaymentApproval { get; set; }
        public JodaDateTime InsurabilityDate { get; set; }
        public string getRegNrWithMut() => RegNrWithMut;
        public string getMutuality() => Mutuality;
        public PeriodType getPeriod() => Period;
        public string getCT1() => CT1;
        public string getCT2() => CT2;
        public string getPaymentApproval() => PaymentApproval;
        public JodaDateTime getInsurabilityDate() => InsurabilityDate;
    }

    public class InsurabilityListType
    {
        public java.util.List InsurabilityItems { get; } = new java.util.ArrayList();
        public java.lang.Boolean Truncated { get; set; }
        public java.util.List getInsurabilityItems() => InsurabilityItems;
        public java.lang.Boolean isTruncated() => Truncated;
    }

    public class InsurabilityResponseDetailType
    {
        public GeneralSituationType GeneralSituation { get; set; }
        public HospitalizedType Hospitalized { get; set; }
        public PaymentType Payment { get; set; }
        public InsurabilityListType InsurabilityList { get; set; }
        public GeneralSituationType getGeneralSituation() => GeneralSituation;
        public HospitalizedType getHospitalized() => Hospitalized;
        public PaymentType getPayment() => Payment;
        public InsurabilityListType getInsurabilityList() => InsurabilityList;
    }

    public class SingleInsurabilityResponseType
    {
        public CareReceiverIdType CareReceiverId { get; set; }
        public CareReceiverDetailType CareReceiverDetail { get; set; }
        public InsurabilityRequestDetailType InsurabilityRequestDetail { get; set; }
        public InsurabilityResponseDetailType InsurabilityResponseDetail { get; set; }
        public CareReceiverIdType getCareReceiverId() => CareReceiverId;
        public CareReceiverDetailType getCareReceiverDetail() => CareReceiverDetail;
        public InsurabilityRequestDetailType getInsurabilityRequestDetail() => InsurabilityRequestDetail;
        public InsurabilityResponseDetailType getInsurabilityResponseDetail() => InsurabilityResponseDetail;
    }
}

namespace be.fgov.ehealth.genericinsurability.protocol.v1
{
    public class GetInsurabilityAsXmlOrFlatRequestType
    {
        public CareReceiverIdType CareReceiverId { get; set; }
        public InsurabilityRequestDetailType InsurabilityRequestDetail { get; set; }
    }

    public class GetInsurabilityResponse
    {
        public SingleInsurabilityResponseType Response { get; set; }
        public SingleInsurabilityResponseType getResponse() => Response;
    }
}

namespace be.ehealth.businessconnector.genins.domain
{
    public class RequestParameters
    {
        public string Inss { get; private set; }
        public string Mutuality { get; private set; }
        public string RegNrWithMut { get; private set; }
        public JodaDateTime PeriodStart { get; private set; }
        public JodaDateTime PeriodEnd { get; private set; }
        public InsurabilityRequestTypeType RequestType { get; private set; }
        public InsurabilityContactTypeType ContactType { get; private set; }
        public void setInss(string aInss) => Inss = aInss;
        public void setMutuality(string aMutuality) => Mutuality = aMutuality;
        public void setRegNrWithMut(string aRegNrWithMut) => RegNrWithMut = aRegNrWithMut;
        public void setPeriodStart(JodaDateTime aStart) => PeriodStart = aStart;
        public void setPeriodEnd(JodaDateTime aEnd) => PeriodEnd = aEnd;
        public void setInsurabilityRequestType(InsurabilityRequestTypeType aType) => RequestType = aType;
        public void setInsurabilityContactType(InsurabilityContactTypeType aType) => ContactType = aType;
    }
}

namespace be.ehealth.businessconnector.genins.builders
{
    public static class RequestObjectBuilderFactory
    {
        public static RequestObjectBuilder getRequestObjectBuilder() => new RequestObjectBuilder();
    }

    public class RequestObjectBuilder
    {
        /// <summary>Puts the parameters into a request; the flag (false at the only caller) changes nothing here.</summary>
        public GetInsurabilityAsXmlOrFlatRequestType createGetInsurabilityRequest(RequestParameters aParameters, bool aFlag) =>
            new GetInsurabilityAsXmlOrFlatRequestType
            {
                CareReceiverId = new CareReceiverIdType { Inss = aParameters.Inss, Mutuality = aParameters.Mutuality, RegNrWithMut = aParameters.RegNrWithMut },
                InsurabilityRequestDetail = new InsurabilityRequestDetailType
                {
                    Period = new PeriodType { PeriodStart = aParameters.PeriodStart, PeriodEnd = aParameters.PeriodEnd },
                    InsurabilityRequestType = aParameters.RequestType,
                    InsurabilityContactType = aParameters.ContactType
                }
            };
    }
}

namespace be.ehealth.businessconnector.genins.service
{
    public static class ServiceFactory
    {
        /// <summary>
        /// A new service is made on each call, but the register it reads is static and loaded once
        /// per process.
        /// </summary>
        public static GeninsServiceStandIn getGeninsService() => new GeninsServiceStandIn();
    }

    /// <summary>A person in the insurability register (data/insurability.json).</summary>
    public class InsuredPerson
    {
        public string Inss, FirstName, LastName, Sex;
        public DateTime Birthday;
        public DateTime? Deceased;
        public bool PaymentByIo, SpecialSocialCategory;
        public List<InsuredPeriod> Periods = new List<InsuredPeriod>();
        public Hospitalisation Hospitalized;
    }

    /// <summary>A period in which the person is insured with one mutuality under one membership number; End null = open.</summary>
    public class InsuredPeriod
    {
        public string Mutuality, RegNrWithMut, Ct1, Ct2, PaymentApproval;
        public DateTime Start;
        public DateTime? End, InsurabilityDate;
    }

    public class Hospitalisation
    {
        public string Hospital, AdmissionService;
        public DateTime AdmissionDate;
    }

    /// <summary>The insurers' register of insured persons, read once from data/insurability.json.</summary>
    public static class InsurabilityRegister
    {
        /// <summary>
        /// Loaded when the class is first used, so changes to the file need a restart.
        /// </summary>
        public static readonly List<InsuredPerson> Persons = JsonConvert.DeserializeObject<List<InsuredPerson>>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "insurability.json")));

        /// <summary>The person with this INSS, or (no INSS given) with a period at this mutuality under this membership number; null if none.</summary>
        public static InsuredPerson Find(string aInss, string aMutuality, string aRegNrWithMut) =>
            Persons.FirstOrDefault(p => string.IsNullOrEmpty(aInss)
                ? p.Periods.Any(q => q.Mutuality == aMutuality && q.RegNrWithMut == aRegNrWithMut)
                : p.Inss == aInss);
    }

    /// <summary>Replacement of the insurability service: answers a request from the register.</summary>
    public class GeninsServiceStandIn
    {
        /// <summary>Most periods one answer carries; the list is marked truncated past it.</summary>
        public const int MaxItems = 3;

        /// <summary>
        /// The SAML token is not looked at, and the result does not depend on the request type or
        /// the contact type.
        /// </summary>
        public GetInsurabilityResponse getInsurability(SAMLToken aToken, GetInsurabilityAsXmlOrFlatRequestType aRequest)
        {
            var id = aRequest.CareReceiverId;
            var asked = aRequest.InsurabilityRequestDetail;
            // No register match throws a SOAP fault naming the INSS, or the mutuality and number
            // when no INSS was sent.
            var person = InsurabilityRegister.Find(id.Inss, id.Mutuality, id.RegNrWithMut)
                ?? throw new SOAPFaultException("Care receiver unknown: " + (id.Inss ?? id.Mutuality + "/" + id.RegNrWithMut));
            // Only the calendar day of each bound is kept, and both bounds are inclusive. A period
            // that starts on the asked end day, or ends on the asked start day, therefore
            // overlaps, and an open period overlaps any later request.
            DateTime start = Day(asked.Period.PeriodStart), end = Day(asked.Period.PeriodEnd);
            var periods = person.Periods.Where(p => p.Start <= end && (p.End ?? DateTime.MaxValue) >= start).OrderBy(p => p.Start).ToList();

            // The insurer that answers: the one asked, else the last one within the asked period.
            var insurer = id.Mutuality ?? (periods.LastOrDefault() ?? person.Periods.Last()).Mutuality;
            var detail = new InsurabilityResponseDetailType
            {
                Payment = new PaymentType { PaymentByIo = person.PaymentByIo, SpecialSocialCategory = new java.lang.Boolean(person.SpecialSocialCategory) },
                InsurabilityList = new InsurabilityListType { Truncated = new java.lang.Boolean(periods.Count > MaxItems) }
            };
            // With five overlapping periods, three items are listed and Truncated is true; with
            // three, all are listed and Truncated is false.
            foreach (var p in periods.Take(MaxItems))
                detail.InsurabilityList.InsurabilityItems.add(new InsurabilityItemType
                {
                    Mutuality = p.Mutuality, RegNrWithMut = p.RegNrWithMut, CT1 = p.Ct1, CT2 = p.Ct2, PaymentApproval = p.PaymentApproval,
                    Period = new PeriodType { PeriodStart = Joda(p.Start), PeriodEnd = Joda(p.End) },
                    InsurabilityDate = Joda(p.InsurabilityDate)
                });

            // Each move to another mutuality within the asked period is a transfer, seen from the answering insurer.
            var moves = periods.Zip(periods.Skip(1), (from, to) => (from, to)).Where(m => m.from.Mutuality != m.to.Mutuality).ToList();
            // Moves are counted over all overlapping periods, not only the listed ones. Example:
            // periods at A, A, B, C with C answering give two moves and event MULTIPLE. A to B is
            // TO_OTHER_IO naming B, and B to C is FROM_OTHER_IO naming B, each dated at the new
            // period's start. Without moves GeneralSituation stays null, and CLOSED_BEFORE and
            // START_LATER are never set.
            if (moves.Count > 0)
            {
                detail.GeneralSituation = new GeneralSituationType { Event = moves.Count == 1 ? EventType.CHANGE_DURING : EventType.MULTIPLE };
                foreach (var (from, to) in moves)
                    detail.GeneralSituation.Transfers.add(to.Mutuality == insurer
                        ? new TransferType { Direction = TransferDirectionType.FROM_OTHER_IO, InsuranceOrg = from.Mutuality, TransferDate = Joda(to.Start) }
                        : new TransferType { Direction = TransferDirectionType.TO_OTHER_IO, InsuranceOrg = to.Mutuality, TransferDate = Joda(to.Start) });
            }
            // The hospitalisation is copied from the register whatever period was asked.
            if (person.Hospitalized != null)
                detail.Hospitalized = new HospitalizedType
                {
                    Hospital = person.Hospitalized.Hospital, AdmissionService = person.Hospitalized.AdmissionService,
                    AdmissionDate = Joda(person.Hospitalized.AdmissionDate)
                };

            // The membership number is the one asked, else that of the last register period at the
            // answering insurer. Any sex other than male is given as female, and the request
            // detail is returned as the same object.
            return new GetInsurabilityResponse
            {
                Response = new SingleInsurabilityResponseType
                {
                    CareReceiverId = new CareReceiverIdType
                    {
                        Inss = person.Inss, Mutuality = insurer,
                        RegNrWithMut = id.RegNrWithMut ?? person.Periods.Last(p => p.Mutuality == insurer).RegNrWithMut
                    },
                    CareReceiverDetail = new CareReceiverDetailType
                    {
                        Inss = person.Inss, FirstName = person.FirstName, LastName = person.LastName,
                        Birthday = Joda(person.Birthday), Deceased = Joda(person.Deceased),
                        Sex = person.Sex == "male" ? SexType.MALE : SexType.FEMALE
                    },
                    InsurabilityRequestDetail = asked,
                    InsurabilityResponseDetail = detail
                }
            };
        }

        private static DateTime Day(JodaDateTime aDate) => new DateTime(aDate.getYear(), aDate.getMonthOfYear(), aDate.getDayOfMonth());

        /// <summary>
        /// Null stays null; a date becomes that day at midnight.
        /// </summary>
        private static JodaDateTime Joda(DateTime? aDate) =>
            aDate is DateTime d ? new JodaDateTime(d.Year, d.Month, d.Day, 0, 0) : null;
    }
}
