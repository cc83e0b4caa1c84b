// Stand-in for the connector's DICS v5 (SAM v2 drug database) business connector: its session, exception and protocol
// types, with an in-process replacement of the DICS v5 service searching the drug database in data/sam.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using be.ehealth.businessconnector.dicsv5.exception;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.dics.protocol.v5;
using Newtonsoft.Json;

namespace be.ehealth.businessconnector.dicsv5.session
{
    public static class DicsSessionServiceFactory
    {
        private static readonly DicsSession _session = new DicsSession();
        public static DicsSession getDicsSession() => _session;
    }

    /// <summary>The DICS v5 service replacement. The database is JSON shaped like the XML of the Consult types (keys are
    /// the element names), turned into XML and read with StandInXml: FindAmpResponse and FindVmpResponse read the same
    /// root, whose samId is the database version.</summary>
    public class DicsSession
    {
        /// <summary>
        /// Unlike the connector's DicsSession, which calls the remote DICS v5 service, every
        /// findAmp and findVmp call reads and converts the whole data file from disk again, so
        /// edits to it show up on the next search.
        /// </summary>
        private static XmlElement Database() => JsonConvert.DeserializeXmlNode(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "sam.json")), "sam").DocumentElement;

        private static IEnumerable<string> Texts(params ConsultTextType[] aTexts) =>
            aTexts.Where(t => t != null).SelectMany(t => t.Texts.toArray().Cast<Text>()).Select(t => t.Value);

        private static bool Contains(IEnumerable<string> aTexts, string aPart, bool aWhole) =>
            aTexts.Any(t => t != null && (aWhole ? string.Equals(t, aPart, StringComparison.OrdinalIgnoreCase) : t.IndexOf(aPart, StringComparison.OrdinalIgnoreCase) >= 0));

        public FindAmpResponse findAmp(FindAmpRequest aRequest)
        {
            var namePart = aRequest.FindByProduct?.AnyNamePart;
            var substances = aRequest.FindByIngredients.toArray().Cast<FindByIngredientType>().Select(i => i.SubstanceName?.Value).ToList();
            if ((aRequest.FindByProduct != null && string.IsNullOrWhiteSpace(namePart)) || substances.Any(string.IsNullOrWhiteSpace))
                throw new DicsException(new javax.xml.soap.SOAPFault("Invalid search criterion: the name part must not be empty."));

            var all = (FindAmpResponse)StandInXml.Read(Database(), typeof(FindAmpResponse));
            var found = new FindAmpResponse { SamId = all.SamId };
            foreach (ConsultAmpType amp in all.Amps.toArray())
            {
                var ingredients = Texts(amp.AmpComponents.toArray().Cast<ConsultAmpComponentType>().SelectMany(c => c.RealActualIngredients.toArray()
                    .Cast<ConsultRealActualIngredientType>()).Select(i => i.Substance?.Name).ToArray());
                if ((namePart != null && Contains(Texts(amp.Name, amp.PrescriptionName, amp.AbbreviatedName).Append(amp.OfficialName), namePart, false))
                    || substances.Any(s => Contains(ingredients, s, true)))
                    found.Amps.add(amp);
            }
            return found;
        }

        public FindVmpResponse findVmp(FindVmpRequest aRequest)
        {
            if (!(aRequest.FindByProduct?.VmpCode > 0))
                throw new DicsException(new javax.xml.soap.SOAPFault("Invalid search criterion: the VMP code must be a positive number."));
            var all = (FindVmpResponse)StandInXml.Read(Database(), typeof(FindVmpResponse));
            var found = new FindVmpResponse { SamId = all.SamId };
            foreach (ConsultVmpType vmp in all.Vmps.toArray())
                if (vmp.Code == aRequest.FindByProduct?.VmpCode)
                    found.Vmps.add(vmp);
            return found;
        }
    }
}

namespace be.ehealth.businessconnector.dicsv5.exception
{
    /// <summary>The service's SOAP fault, as the business connector throws it.</summary>
    public class DicsException : java.lang.Exception
    {
        private readonly javax.xml.soap.SOAPFault _fault;
        public DicsException(javax.xml.soap.SOAPFault aFault) : base("The DICS v5 service answered with a SOAP fault.") { _fault = aFault; }
        public javax.xml.soap.SOAPFault getFault() => _fault;
    }
}

namespace javax.xml.soap
{
    /// <summary>
    /// In SAAJ, SOAPFault is an interface for a SOAP body element with fault code, actor and
    /// detail; this class only keeps the fault string given to its constructor and returns it from
    /// getFaultString.
    /// </summary>
    public class SOAPFault
    {
        private readonly string _faultString;
        public SOAPFault(string aFaultString) { _faultString = aFaultString; }
        public string getFaultString() => _faultString;
    }
}

namespace be.fgov.ehealth.dics.protocol.v5
{
    public abstract class DicsRequest
    {
        public string Id { get; set; }
        public org.joda.time.DateTime IssueInstant { get; set; }
        public void setId(string aId) => Id = aId;
        public void setIssueInstant(org.joda.time.DateTime aInstant) => IssueInstant = aInstant;
    }

    public class FindAmpRequest : DicsRequest
    {
        public FindByActualProductType FindByProduct { get; set; }
        [XmlElement("findbyingredient", typeof(FindByIngredientType))]
        public java.util.List FindByIngredients { get; } = new java.util.ArrayList();
        public void setFindByProduct(FindByActualProductType aValue) => FindByProduct = aValue;
        public java.util.List getFindByIngredients() => FindByIngredients;
    }

    public class FindByActualProductType
    {
        public string AnyNamePart { get; set; }
        public void setAnyNamePart(string aValue) => AnyNamePart = aValue;
    }

    public class FindByIngredientType
    {
        public StandardSubstanceNameCriterionType SubstanceName { get; set; }
        public void setSubstanceName(StandardSubstanceNameCriterionType aValue) => SubstanceName = aValue;
    }

    public class StandardSubstanceNameCriterionType
    {
        [XmlText] public string Value { get; set; }
        public void setValue(string aValue) => Value = aValue;
    }

    public class FindVmpRequest : DicsRequest
    {
        public FindByVirtualProductType FindByProduct { get; set; }
        public void setFindByProduct(FindByVirtualProductType aValue) => FindByProduct = aValue;
    }

    public class FindByVirtualProductType
    {
        public int? VmpCode { get; set; }
        public void setVmpCode(java.lang.Integer aValue) => VmpCode = aValue?.intValue();
    }

    public class FindAmpResponse
    {
        public string SamId { get; set; }
        [XmlElement("amp", typeof(ConsultAmpType))]
        public java.util.List Amps { get; } = new java.util.ArrayList();
        public string getSamId() => SamId;
        public java.util.List getAmps() => Amps;
    }

    public class FindVmpResponse
    {
        public string SamId { get; set; }
        [XmlElement("vmp", typeof(ConsultVmpType))]
        public java.util.List Vmps { get; } = new java.util.ArrayList();
        public string getSamId() => SamId;
        public java.util.List getVmps() => Vmps;
    }

    public class Text
    {
        public string Lang { get; set; }
        public string Value { get; set; }
        public string getLang() => Lang;
        public string getValue() => Value;
    }

    public class ConsultTextType
    {
        [XmlElement("text", typeof(Text))]
        public java.util.List Texts { get; } = new java.util.ArrayList();
        public java.util.List getTexts() => Texts;
    }

    public class ConsultAmpType
    {
        public int? VmpCode { get; set; }
        public string OfficialName { get; set; }
        public ConsultTextType Name { get; set; }
        public ConsultTextType PrescriptionName { get; set; }
        public ConsultTextType AbbreviatedName { get; set; }
        [XmlElement("ampcomponent", typeof(ConsultAmpComponentType))]
        public java.util.List AmpComponents { get; } = new java.util.ArrayList();
        [XmlElement("ampp", typeof(ConsultAmppType))]
        public java.util.List Ampps { get; } = new java.util.ArrayList();
        public int? getVmpCode() => VmpCode;
        public string getOfficialName() => OfficialName;
        public ConsultTextType getName() => Name;
        public ConsultTextType getPrescriptionName() => PrescriptionName;
        public ConsultTextType getAbbreviatedName() => AbbreviatedName;
        public java.util.List getAmpComponents() => AmpComponents;
        public java.util.List getAmpps() => Ampps;
    }

    public class ConsultAmpComponentType
    {
        [XmlElement("pharmaceuticalform", typeof(PharmaceuticalFormWithStandardsType))]
        public java.util.List PharmaceuticalForms { get; } = new java.util.ArrayList();
        [XmlElement("realactualingredient", typeof(ConsultRealActualIngredientType))]
        public java.util.List RealActualIngredients { get; } = new java.util.ArrayList();
        public java.util.List getPharmaceuticalForms() => PharmaceuticalForms;
        public java.util.List getRealActualIngredients() => RealActualIngredients;
    }

    public class PharmaceuticalFormWithStandardsType
    {
        public ConsultTextType Name { get; set; }
        public ConsultTextType getName() => Name;
    }

    public class ConsultRealActualIngredientType
    {
        public ConsultSubstanceType Substance { get; set; }
        public ConsultSubstanceType getSubstance() => Substance;
    }

    public class ConsultSubstanceType
    {
        public ConsultTextType Name { get; set; }
        public ConsultTextType getName() => Name;
    }

    public class ConsultAmppType
    {
        public ConsultTextType PrescriptionName { get; set; }
        public ConsultTextType AbbreviatedName { get; set; }
        public string PackDisplayValue { get; set; }
        public string Status { get; set; }
        public ConsultSupplyProblemType SupplyProblem { get; set; }
        [XmlElement("dmpp", typeof(ConsultDmppType))]
        public java.util.List Dmpps { get; } = new java.util.ArrayList();
        public ConsultTextType getPrescriptionName() => PrescriptionName;
        public ConsultTextType getAbbreviatedName() => AbbreviatedName;
        public string getPackDisplayValue() => PackDisplayValue;
        public string getStatus() => Status;
        public ConsultSupplyProblemType getSupplyProblem() => SupplyProblem;
        public java.util.List getDmpps() => Dmpps;
    }

    public class ConsultSupplyProblemType
    {
        public org.joda.time.DateTime ExpectedEndOn { get; set; }
        public org.joda.time.DateTime getExpectedEndOn() => ExpectedEndOn;
    }

    public class ConsultDmppType
    {
        public string DeliveryEnvironment { get; set; }
        public string CodeType { get; set; }
        public string Code { get; set; }
        public string ProductId { get; set; }
        public bool? Reimbursable { get; set; }
        public org.joda.time.DateTime StartDate { get; set; }
        public org.joda.time.DateTime EndDate { get; set; }
        public string getDeliveryEnvironment() => DeliveryEnvironment;
        public string getCodeType() => CodeType;
        public string getCode() => Code;
        public string getProductId() => ProductId;
        public java.lang.Boolean isReimbursable() => Reimbursable == null ? null : new java.lang.Boolean(Reimbursable.Value);
        public org.joda.time.DateTime getStartDate() => StartDate;
        public org.joda.time.DateTime getEndDate() => EndDate;
    }

    public class ConsultVmpType
    {
        public int? Code { get; set; }
        public ConsultTextType Name { get; set; }
        [XmlElement("commentedclassification", typeof(ConsultCommentedClassificationType))]
        public java.util.List CommentedClassifications { get; } = new java.util.ArrayList();
        public ConsultTextType getName() => Name;
        public java.util.List getCommentedClassifications() => CommentedClassifications;
    }

    public class ConsultCommentedClassificationType
    {
        public ConsultTextType Url { get; set; }
        public ConsultTextType PosologyNote { get; set; }
        public ConsultTextType getUrl() => Url;
        public ConsultTextType getPosologyNote() => PosologyNote;
    }
}
