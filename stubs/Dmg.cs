// Stand-in for the connector's DMG (global medical file) business module: builders, session, domain, the
// globalmedicalfile protocol and messageservices core v1 types; DmgService replaces the consultation service.
using System;
using System.IO;
using System.Linq;
using be.ehealth.business.common.domain;
using be.fgov.ehealth.globalmedicalfile.protocol.v1;
using be.fgov.ehealth.messageservices.core.v1;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace be.fgov.ehealth.messageservices.core.v1
{
    public class PatientType
    {
        [XmlElement("id", typeof(IDPATIENT))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public MemberinsuranceType Insurancymembership { get; set; }
        public SexType Sex { get; set; }
        public java.util.List getIds() => Ids;
        public void setInsurancymembership(MemberinsuranceType aMembership) => Insurancymembership = aMembership;
        public void setSex(SexType aSex) => Sex = aSex;
    }

    public partial class TransactionType
    {
        [XmlElement("cd", typeof(CDTRANSACTION))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public org.joda.time.DateTime Begindate { get; set; }
        public java.util.List getCds() => Cds;
        public void setBegindate(org.joda.time.DateTime aDate) => Begindate = aDate;
    }

    public class ObjectFactory
    {
        public TransactionType createTransactionType() => new TransactionType();
    }

    public class SelectRetrieveTransaction
    {
        public PatientType Patient { get; set; }
        public TransactionType Transaction { get; set; }
        public void setPatient(PatientType aPatient) => Patient = aPatient;
        public void setTransaction(TransactionType aTransaction) => Transaction = aTransaction;
    }

    public partial class RetrieveTransactionResponse
    {
        [XmlElement("kmehrmessage")] public Kmehrmessage Kmehrmessage { get; set; }
        public Kmehrmessage getKmehrmessage() => Kmehrmessage;
    }
}

namespace be.fgov.ehealth.globalmedicalfile.protocol.v1
{
    public class ConsultGlobalMedicalFileRequest
    {
        public Patient Patient { get; set; }
        public SelectRetrieveTransaction Select { get; set; }
    }

    public class ConsultGlobalMedicalFileResponse
    {
        public RetrieveTransactionResponse RetrieveTransactionResponse { get; set; }
        public RetrieveTransactionResponse getRetrieveTransactionResponse() => RetrieveTransactionResponse;
    }
}

namespace be.ehealth.businessconnector.dmg.domain
{
    public class DMGReferences
    {
        /// <summary>
        /// The flag is ignored here, so no references are generated; the connector's DMGReferences
        /// generates them when the flag is true.
        /// </summary>
        public DMGReferences(bool aGenerate) { }
    }
}

namespace be.ehealth.businessconnector.dmg.builders
{
    public static class RequestObjectBuilderFactory
    {
        public static RequestObjectBuilder getRequestObjectBuilder() => new RequestObjectBuilder();
    }

    /// <summary>
    /// buildSendConsultRequest drops the test flag, the references and the date, so the request
    /// carries only the patient and the select block.
    /// </summary>
    public class RequestObjectBuilder
    {
        /// <summary>Wraps the patient and the select block into a consultation request.</summary>
        public ConsultGlobalMedicalFileRequest buildSendConsultRequest(bool aTest, dmg.domain.DMGReferences aReferences,
            Patient aPatient, org.joda.time.DateTime aDate, SelectRetrieveTransaction aSelect) =>
            new ConsultGlobalMedicalFileRequest { Patient = aPatient, Select = aSelect };
    }

    public static class ResponseObjectBuilderFactory
    {
        public static ResponseObjectBuilder getResponseObjectBuilder() => new ResponseObjectBuilder();
    }

    public class ResponseObjectBuilder
    {
        /// <summary>
        /// Hands the response back unchanged; nothing in it is checked here.
        /// </summary>
        public ConsultGlobalMedicalFileResponse handleSendResponseType(ConsultGlobalMedicalFileResponse aResponse) => aResponse;
    }
}

namespace be.ehealth.businessconnector.dmg.session
{
    public static class DmgSessionServiceFactory
    {
        public static DmgService getDmgService() => new DmgService();
    }

    /// <summary>
    /// Replacement of the DMG consultation service. Register data/gmd.json: "files" (patient by INSS, or mutuality and
    /// membership, with the NIHII of the holder) and "holders" by NIHII (names, addresses coded work or home).
    /// </summary>
    public class DmgService
    {
        public ConsultGlobalMedicalFileResponse consultGlobalMedicalFile(ConsultGlobalMedicalFileRequest aRequest)
        {
            var register = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "gmd.json")));
            var patient = aRequest.Select.Patient;
            var inss = patient.Ids.toArray().OfType<IDPATIENT>().FirstOrDefault()?.Value;
            var member = patient.Insurancymembership;
            // A patient id in the select block takes precedence. Without one, a file must match
            // both the membership's Id as mutuality and the membership number, and a missing
            // membership matches no file.
            var file = register["files"].FirstOrDefault(f => inss != null ? (string)f["inss"] == inss
                : member?.Membership != null && (string)f["mutuality"] == member.Id?.Value && (string)f["membership"] == member.Membership);

            var transaction = new be.fgov.ehealth.standards.kmehr.schema.v1.TransactionType();
            // The answer repeats the transaction codes that were asked for. When no file matches,
            // the transaction has no gmdmanager item, and that is how a patient without a holder
            // appears.
            transaction.Cds.addAll(aRequest.Select.Transaction.Cds);
            if (file != null)
                transaction.Item.add(GmdManager((string)file["holder"], register["holders"][(string)file["holder"]]));
            var folder = new FolderType();
            folder.Transactions.add(transaction);
            var message = new Kmehrmessage();
            message.Folders.add(folder);
            return new ConsultGlobalMedicalFileResponse
            {
                RetrieveTransactionResponse = new RetrieveTransactionResponse { Kmehrmessage = message }
            };
        }

        /// <summary>The item coded gmdmanager whose content is the holder as a hcparty.</summary>
        private static ItemType GmdManager(string aNihii, JToken aHolder)
        {
            var hcparty = new HcpartyType { Firstname = (string)aHolder["firstname"], Familyname = (string)aHolder["familyname"] };
            hcparty.Ids.add(new IDHCPARTY { S = IDHCPARTYschemes.ID_HCPARTY, SV = "1.0", Value = aNihii });
            foreach (var a in aHolder["addresses"])
            {
                var address = new AddressType { Zip = (string)a["zip"], City = (string)a["city"], Street = (string)a["street"],
                    Housenumber = (string)a["housenumber"], Postboxnumber = (string)a["postboxnumber"] };
                address.Cds.add(new CDADDRESS { S = CDADDRESSschemes.CD_ADDRESS, SV = "1.0", Value = (string)a["cd"] });
                hcparty.Addresses.add(address);
            }
            var item = new ItemType();
            item.Cds.add(new CDITEM { S = CDITEMschemes.CD_ITEM, SV = "1.0", Value = "gmdmanager" });
            item.Contents.add(new ContentType { Hcparty = hcparty });
            return item;
        }
    }
}
