// Stand-in for the connector's therapeutic link module (be.ehealth.businessconnector.therlink), the hub services'
// link and acknowledge types, SessionUtil and HcPartyUtil; TherLinkService replaces the therapeutic link service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using be.ehealth.technicalconnector.config;
using be.fgov.ehealth.standards.kmehr;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.dt.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;

namespace be.fgov.ehealth.hubservices.core.v2
{
    public class AcknowledgeType
    {
        public bool Iscomplete { get; set; } = true;
        [XmlElement("error", typeof(ErrorType))] public java.util.List Errors { get; } = new java.util.ArrayList();
        public java.util.List getErrors() => Errors;

        internal void Fail(string aDescription)
        {
            Iscomplete = false;
            Errors.add(new ErrorType { Description = new TextType { L = "en", Value = aDescription } });
        }
    }

    public class TherapeuticLinkType
    {
        public PatientIdType Patient { get; set; }
        public HcpartyType Hcparty { get; set; }
        public CDTHERAPEUTICLINK Cd { get; set; }
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Startdate { get; set; }
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Enddate { get; set; }
        public string Comment { get; set; }
    }

    public class PutTherapeuticLinkRequest { public TherapeuticLinkType Therapeuticlink { get; set; } }
    public class RevokeTherapeuticLinkRequest { public TherapeuticLinkType Therapeuticlink { get; set; } }

    public class GetTherapeuticLinkRequest
    {
        public TherapeuticLinkType Therapeuticlink { get; set; }
        public int Maxrows { get; set; }
    }

    public class PutTherapeuticLinkResponse
    {
        public AcknowledgeType Acknowledge { get; set; } = new AcknowledgeType();
        public AcknowledgeType getAcknowledge() => Acknowledge;
    }

    public class RevokeTherapeuticLinkResponse
    {
        public AcknowledgeType Acknowledge { get; set; } = new AcknowledgeType();
        public AcknowledgeType getAcknowledge() => Acknowledge;
    }

    public class GetTherapeuticLinkResponse
    {
        public AcknowledgeType Acknowledge { get; set; } = new AcknowledgeType();
        [XmlElement("therapeuticlink", typeof(TherapeuticLinkType))] public java.util.List Therapeuticlinks { get; } = new java.util.ArrayList();
        public AcknowledgeType getAcknowledge() => Acknowledge;
    }

    /// <summary>Helpers of the service replacements: ids by scheme, and their data files.</summary>
    internal static class StandIn
    {
        internal static string Id<T>(java.util.List aIds, T aScheme) where T : class =>
            aIds?.toArray().OfType<KmehrCode<T>>().FirstOrDefault(i => i.S == aScheme)?.Value;

        internal static string Inss(PatientIdType aPatient) => Id(aPatient?.Ids, IDPATIENTschemes.INSS);
        internal static string Nihii(HcpartyType aHcParty) => Id(aHcParty?.Ids, IDHCPARTYschemes.ID_HCPARTY);

        /// <summary>Reads each child of the root of data/aName as a T.</summary>
        internal static List<T> Read<T>(string aName)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", aName));
            return doc.DocumentElement.ChildNodes.OfType<XmlElement>()
                .Select(e => (T)be.ehealth.technicalconnector.utils.StandInXml.Read(e, typeof(T))).ToList();
        }
    }
}

namespace be.ehealth.technicalconnector.utils
{
    /// <summary>The identity of the session: NIHII and INSS from its SAML assertion, names from the configuration.</summary>
    public static class SessionUtil
    {
        public static string getNihii11() => Attribute("nihii11");
        public static string getNiss() => Attribute("person:ssin");
        public static string getFirstname() => ConfigFactory.getConfigValidator().getProperty("user.firstname");
        public static string getLastname() => ConfigFactory.getConfigValidator().getProperty("user.lastname");

        private static string Attribute(string aNameEnd) =>
            be.ehealth.technicalconnector.session.Session.getInstance().getSession().getSAMLToken().getAssertion().Xml
                .GetElementsByTagName("Attribute", be.ehealth.technicalconnector.service.sts.STSStandIn.SamlNs).OfType<XmlElement>()
                .First(a => a.GetAttribute("AttributeName").EndsWith(aNameEnd)).InnerText;
    }
}

namespace be.ehealth.business.kmehrcommons
{
    public static class HcPartyUtil
    {
        public static string getAuthorKmehrQuality() => ConfigFactory.getConfigValidator().getProperty("main.kmehr.quality");
    }
}

namespace be.ehealth.businessconnector.therlink.domain
{
    using be.ehealth.business.common.domain;

    public class HcParty
    {
        public string FamilyName { get; set; }
        public string FirstName { get; set; }
        public string Inss { get; set; }
        public string Nihii { get; set; }
        public void setFamilyName(string aName) => FamilyName = aName;
        public void setFirstName(string aName) => FirstName = aName;
        public void setInss(string aInss) => Inss = aInss;
        public void setNihii(string aNihii) => Nihii = aNihii;
        public string getNihii() => Nihii;
    }

    /// <summary>Plain stand-in for the proof that the patient's eID was read.</summary>
    public class Proof { }

    public class TherapeuticLink
    {
        public Patient Patient { get; set; }
        public HcParty HcParty { get; set; }
        public string Type { get; set; }
        public org.joda.time.DateTime StartDate { get; set; }
        public org.joda.time.DateTime EndDate { get; set; }
        public string Comment { get; set; }
        public HcParty getHcParty() => HcParty;
        public org.joda.time.DateTime getStartDate() => StartDate;
        public org.joda.time.DateTime getEndDate() => EndDate;
    }
}

namespace be.ehealth.businessconnector.therlink.domain.requests
{
    public class PutTherapeuticLinkRequest { public TherapeuticLink Link { get; set; } }
    public class RevokeTherapeuticLinkRequest { public TherapeuticLink Link { get; set; } }

    public class GetTherapeuticLinkRequest
    {
        public TherapeuticLink Link { get; set; }
        public int MaxRows { get; set; }
    }
}

namespace be.ehealth.businessconnector.therlink.domain.responses
{
    public class GetTherapeuticLinkResponse
    {
        public java.util.List ListOfTherapeuticLinks { get; } = new java.util.ArrayList();
        public java.util.List getListOfTherapeuticLinks() => ListOfTherapeuticLinks;
    }
}

namespace be.ehealth.businessconnector.therlink.util
{
    using be.ehealth.businessconnector.therlink.domain;

    public static class ConfigReader
    {
        public static HcParty getCareProvider()
        {
            var config = ConfigFactory.getConfigValidator();
            return new HcParty
            {
                FamilyName = config.getProperty("careprovider.lastname"),
                FirstName = config.getProperty("careprovider.firstname"),
                Inss = config.getProperty("careprovider.inss"),
                Nihii = config.getProperty("careprovider.nihii")
            };
        }
    }
}

namespace be.ehealth.businessconnector.therlink.builders
{
    using be.ehealth.business.common.domain;
    using be.ehealth.businessconnector.therlink.domain;
    using be.ehealth.businessconnector.therlink.domain.requests;

    public static class RequestObjectBuilderFactory
    {
        public static ProofBuilder getProofBuilder() => new ProofBuilder();
        public static RequestObjectBuilder getRequestObjectBuilder() => new RequestObjectBuilder();
        public static CommonObjectBuilder getCommonBuilder() => new CommonObjectBuilder();
    }

    public class ProofBuilder
    {
        public Proof createProofForEidReading() => new Proof();
    }

    public class CommonObjectBuilder
    {
        public TherapeuticLink createTherapeuticLink(org.joda.time.DateTime aStart, org.joda.time.DateTime aEnd, Patient aPatient,
            string aQuality, string aType, string aComment, HcParty aHcParty) =>
            new TherapeuticLink { StartDate = aStart, EndDate = aEnd, Patient = aPatient, Type = aType, Comment = aComment, HcParty = aHcParty };
    }

    /// <summary>The proof is not sent on: the service replacement asks for none.</summary>
    public class RequestObjectBuilder
    {
        private static readonly CommonObjectBuilder _common = new CommonObjectBuilder();

        public PutTherapeuticLinkRequest createPutTherapeuticLinkRequest(org.joda.time.DateTime aEnd, Patient aPatient, HcParty aHcParty,
            string aType, string aComment, Proof aProof) =>
            new PutTherapeuticLinkRequest { Link = _common.createTherapeuticLink(null, aEnd, aPatient, null, aType, aComment, aHcParty) };

        public RevokeTherapeuticLinkRequest createRevokeTherapeuticLinkRequest(org.joda.time.DateTime aStart, org.joda.time.DateTime aEnd,
            Patient aPatient, HcParty aHcParty, string aType, string aComment, Proof aProof) =>
            new RevokeTherapeuticLinkRequest { Link = _common.createTherapeuticLink(aStart, aEnd, aPatient, null, aType, aComment, aHcParty) };

        public GetTherapeuticLinkRequest createGetTherapeuticLinkRequest(TherapeuticLink aLink, int aMaxRows, Proof aProof) =>
            new GetTherapeuticLinkRequest { Link = aLink, MaxRows = aMaxRows };
    }
}

namespace be.ehealth.businessconnector.therlink.mappers
{
    using be.ehealth.business.common.domain;
    using be.ehealth.businessconnector.therlink.domain;
    using be.fgov.ehealth.hubservices.core.v2;
    using Domain = be.ehealth.businessconnector.therlink.domain;

    public static class MapperFactory
    {
        public static RequestObjectMapper getRequestObjectMapper() => new RequestObjectMapper();
        public static ResponseObjectMapper getResponseObjectMapper() => new ResponseObjectMapper();
    }

    public class RequestObjectMapper
    {
        public PutTherapeuticLinkRequest mapPutTherapeuticLinkRequest(Domain.requests.PutTherapeuticLinkRequest aRequest) =>
            new PutTherapeuticLinkRequest { Therapeuticlink = Map(aRequest.Link) };

        public RevokeTherapeuticLinkRequest mapRevokeTherapeuticLinkRequest(Domain.requests.RevokeTherapeuticLinkRequest aRequest) =>
            new RevokeTherapeuticLinkRequest { Therapeuticlink = Map(aRequest.Link) };

        public GetTherapeuticLinkRequest mapGetTherapeuticLinkRequest(Domain.requests.GetTherapeuticLinkRequest aRequest) =>
            new GetTherapeuticLinkRequest { Therapeuticlink = Map(aRequest.Link), Maxrows = aRequest.MaxRows };

        private static TherapeuticLinkType Map(TherapeuticLink aLink)
        {
            var patient = new PatientIdType();
            patient.Ids.add(new IDPATIENT { S = IDPATIENTschemes.INSS, SV = "1.0", Value = aLink.Patient.Inss });
            var hcParty = new HcpartyType { Firstname = aLink.HcParty.FirstName, Familyname = aLink.HcParty.FamilyName };
            hcParty.Ids.add(new IDHCPARTY { S = IDHCPARTYschemes.ID_HCPARTY, SV = "1.0", Value = aLink.HcParty.Nihii });
            hcParty.Ids.add(new IDHCPARTY { S = IDHCPARTYschemes.INSS, SV = "1.0", Value = aLink.HcParty.Inss });
            return new TherapeuticLinkType
            {
                Patient = patient, Hcparty = hcParty, Startdate = aLink.StartDate, Enddate = aLink.EndDate, Comment = aLink.Comment,
                Cd = new CDTHERAPEUTICLINK { S = CDTHERAPEUTICLINKschemes.CD_THERAPEUTICLINKTYPE, SV = "1.0", Value = aLink.Type }
            };
        }
    }

    public class ResponseObjectMapper
    {
        public Domain.responses.GetTherapeuticLinkResponse mapJaxbToGetTherapeuticLinkResponse(GetTherapeuticLinkResponse aResponse)
        {
            var result = new Domain.responses.GetTherapeuticLinkResponse();
            foreach (TherapeuticLinkType link in aResponse.Therapeuticlinks.toArray())
                result.ListOfTherapeuticLinks.add(new TherapeuticLink
                {
                    Patient = new Patient.Builder().withInss(StandIn.Inss(link.Patient)).build(),
                    HcParty = new HcParty { Nihii = StandIn.Nihii(link.Hcparty), FirstName = link.Hcparty.Firstname, FamilyName = link.Hcparty.Familyname },
                    Type = link.Cd.Value, StartDate = link.Startdate, EndDate = link.Enddate, Comment = link.Comment
                });
            return result;
        }
    }
}

namespace be.ehealth.businessconnector.therlink.session
{
    using be.fgov.ehealth.hubservices.core.v2;

    public static class TherlinkSessionServiceFactory
    {
        private static readonly TherLinkService _service = new TherLinkService();
        public static TherLinkService getTherlinkService() => _service;
    }

    /// <summary>
    /// Replaces the therapeutic link service: keeps the links (patient INSS, care provider NIHII, link type, start,
    /// end) in process, starting from data/therlinks.xml.
    /// </summary>
    public class TherLinkService
    {
        private static List<TherapeuticLinkType> _links;
        private static List<TherapeuticLinkType> Links => _links ??= StandIn.Read<TherapeuticLinkType>("therlinks.xml");

        /// <summary>True when the care provider has a link with the patient that runs now (any link type).</summary>
        public static bool HasRunningLink(string aInss, string aNihii)
        {
            var now = new org.joda.time.DateTime();
            return Links.Any(l => StandIn.Inss(l.Patient) == aInss && StandIn.Nihii(l.Hcparty) == aNihii && Runs(l, now, now));
        }

        public PutTherapeuticLinkResponse putTherapeuticLink(PutTherapeuticLinkRequest aRequest)
        {
            var response = new PutTherapeuticLinkResponse();
            var asked = aRequest.Therapeuticlink;
            var now = new org.joda.time.DateTime();
            if (Find(asked, now, now).Any())
                response.Acknowledge.Fail("A therapeutic link of this type already exists between this patient and care provider");
            else
                Links.Add(new TherapeuticLinkType
                {
                    Patient = asked.Patient, Hcparty = asked.Hcparty, Cd = asked.Cd, Startdate = now, Enddate = asked.Enddate, Comment = asked.Comment
                });
            return response;
        }

        public GetTherapeuticLinkResponse getTherapeuticLink(GetTherapeuticLinkRequest aRequest)
        {
            var response = new GetTherapeuticLinkResponse();
            var asked = aRequest.Therapeuticlink;
            foreach (var link in Find(asked, asked.Startdate, asked.Enddate).Take(aRequest.Maxrows))
                response.Therapeuticlinks.add(link);
            return response;
        }

        public RevokeTherapeuticLinkResponse revokeTherapeuticLink(RevokeTherapeuticLinkRequest aRequest)
        {
            var response = new RevokeTherapeuticLinkResponse();
            var asked = aRequest.Therapeuticlink;
            var running = Find(asked, asked.Startdate, asked.Enddate).ToList();
            if (running.Count == 0)
                response.Acknowledge.Fail("No running therapeutic link of this type between this patient and care provider");
            foreach (var link in running)
                link.Enddate = new org.joda.time.DateTime();
            return response;
        }

        /// <summary>The links of the asked patient, provider and type that run at some time from aFrom to aTo.</summary>
        private static IEnumerable<TherapeuticLinkType> Find(TherapeuticLinkType aAsked, org.joda.time.DateTime aFrom, org.joda.time.DateTime aTo) =>
            Links.Where(l => StandIn.Inss(l.Patient) == StandIn.Inss(aAsked.Patient) && StandIn.Nihii(l.Hcparty) == StandIn.Nihii(aAsked.Hcparty)
                && l.Cd.Value == aAsked.Cd.Value && Runs(l, aFrom, aTo));

        private static bool Runs(TherapeuticLinkType aLink, org.joda.time.DateTime aFrom, org.joda.time.DateTime aTo) =>
            aLink.Startdate.getMillis() <= aTo.getMillis() && aLink.Enddate.getMillis() > aFrom.getMillis();
    }
}
