// Stand-in for the connector's consent module (be.ehealth.businessconnector.wsconsent), the hub services' consent types
// and CDConsentBuilderUtil; WsConsentService replaces the consent service.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.hubservices.core.v2;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;

namespace be.fgov.ehealth.hubservices.core.v2
{
    public class AuthorWithPatientAndPersonType
    {
        [XmlElement("hcparty", typeof(HcpartyType))] public java.util.List Hcparties { get; } = new java.util.ArrayList();
        public java.util.List getHcparties() => Hcparties;
    }

    public class ConsentType
    {
        public PatientIdType Patient { get; set; }
        [XmlElement("cd", typeof(CDCONSENT))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Signdate { get; set; }
        public AuthorWithPatientAndPersonType Author { get; set; }
        public org.joda.time.DateTime getSigndate() => Signdate;
        public AuthorWithPatientAndPersonType getAuthor() => Author;
    }

    public class SelectGetPatientConsentType
    {
        public PatientIdType Patient { get; set; }
        [XmlElement("cd", typeof(CDCONSENT))] public java.util.List Cds { get; } = new java.util.ArrayList();
    }

    public class GetPatientConsentRequest
    {
        public AuthorWithPatientAndPersonType Author { get; set; }
        public SelectGetPatientConsentType Select { get; set; }
    }

    public class PutPatientConsentRequest
    {
        public AuthorWithPatientAndPersonType Author { get; set; }
        public ConsentType Consent { get; set; }
    }

    public class GetPatientConsentResponse
    {
        public AcknowledgeType Acknowledge { get; set; } = new AcknowledgeType();
        public ConsentType Consent { get; set; }
        public AcknowledgeType getAcknowledge() => Acknowledge;
        public ConsentType getConsent() => Consent;
    }

    public class PutPatientConsentResponse
    {
        public AcknowledgeType Acknowledge { get; set; } = new AcknowledgeType();
        public AcknowledgeType getAcknowledge() => Acknowledge;
    }
}

namespace be.ehealth.business.kmehrcommons
{
    public static class CDConsentBuilderUtil
    {
        public static CDCONSENT createCDConsent(string aSv, CDCONSENTvalues aValue) =>
            new CDCONSENT { S = CDCONSENTschemes.CD_CONSENTTYPE, SV = aSv, Value = aValue.value() };
    }
}

namespace be.ehealth.businessconnector.wsconsent.builders
{
    public class RequestObjectBuilder
    {
        public PutPatientConsentRequest createPutRequest(AuthorWithPatientAndPersonType aAuthor, ConsentType aConsent) =>
            new PutPatientConsentRequest { Author = aAuthor, Consent = aConsent };

        public GetPatientConsentRequest createGetRequest(AuthorWithPatientAndPersonType aAuthor, SelectGetPatientConsentType aSelect) =>
            new GetPatientConsentRequest { Author = aAuthor, Select = aSelect };
    }

    /// <summary>The author is the care provider of the session.</summary>
    public class AuthorBuilder
    {
        public AuthorWithPatientAndPersonType createAuthor()
        {
            var hcParty = new HcpartyType { Firstname = SessionUtil.getFirstname(), Familyname = SessionUtil.getLastname() };
            hcParty.Ids.add(new IDHCPARTY { S = IDHCPARTYschemes.ID_HCPARTY, SV = "1.0", Value = SessionUtil.getNihii11() });
            hcParty.Ids.add(new IDHCPARTY { S = IDHCPARTYschemes.INSS, SV = "1.0", Value = SessionUtil.getNiss() });
            var author = new AuthorWithPatientAndPersonType();
            author.Hcparties.add(hcParty);
            return author;
        }
    }

    public class ConsentBuilder
    {
        public ConsentType createNewConsent(PatientIdType aPatient, java.util.List aCds, org.joda.time.DateTime aSignDate,
            AuthorWithPatientAndPersonType aAuthor)
        {
            var consent = new ConsentType { Patient = aPatient, Signdate = aSignDate, Author = aAuthor };
            consent.Cds.addAll(aCds);
            return consent;
        }

        public SelectGetPatientConsentType createSelectGetPatientConsent(PatientIdType aPatient, java.util.List aCds)
        {
            var select = new SelectGetPatientConsentType { Patient = aPatient };
            select.Cds.addAll(aCds);
            return select;
        }
    }
}

namespace be.ehealth.businessconnector.wsconsent.session
{
    public static class WsConsentSessionServiceFactory
    {
        private static readonly WsConsentService _service = new WsConsentService();
        public static WsConsentService getWsConsentService() => _service;
    }

    /// <summary>Replaces the consent service: one consent per patient INSS, kept in process, starting from data/consents.xml.</summary>
    public class WsConsentService
    {
        private static Dictionary<string, ConsentType> _consents;

        /// <summary>
        /// The map is static, so every WsConsentService instance sees the same consents; it is
        /// filled from the file on first use only, and consents added by putPatientConsent are kept
        /// in memory only, not written back to that file.
        /// </summary>
        private static Dictionary<string, ConsentType> Consents =>
            _consents ??= StandIn.Read<ConsentType>("consents.xml").ToDictionary(c => StandIn.Inss(c.Patient));

        public GetPatientConsentResponse getPatientConsent(GetPatientConsentRequest aRequest)
        {
            var response = new GetPatientConsentResponse();
            var inss = StandIn.Inss(aRequest.Select.Patient);
            if (string.IsNullOrEmpty(inss))
                response.Acknowledge.Fail("The patient carries no INSS");
            else if (Consents.TryGetValue(inss, out var consent))
                response.Consent = consent;
            return response;
        }

        public PutPatientConsentResponse putPatientConsent(PutPatientConsentRequest aRequest)
        {
            var response = new PutPatientConsentResponse();
            var inss = StandIn.Inss(aRequest.Consent.Patient);
            if (string.IsNullOrEmpty(inss))
                response.Acknowledge.Fail("The patient carries no INSS");
            else if (Consents.ContainsKey(inss))
                response.Acknowledge.Fail("The patient's consent is already registered");
            else
                Consents[inss] = aRequest.Consent;
            return response;
        }
    }
}
