// Stand-in for the connector's hubv3 session (be.ehealth.businessconnector.hubv3) and the hub services' core v3 types;
// HubService replaces the intrahub service for the medication scheme, with each patient's scheme in data/medschema-<INSS>.pdf.
using System;
using System.IO;
using be.ehealth.businessconnector.therlink.session;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.hubservices.core.v3;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.dt.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using AcknowledgeType = be.fgov.ehealth.hubservices.core.v2.AcknowledgeType;
using StandIn = be.fgov.ehealth.hubservices.core.v2.StandIn;

namespace be.fgov.ehealth.hubservices.core.v3
{
    public class PatientIdType
    {
        [System.Xml.Serialization.XmlElement("id", typeof(IDPATIENT))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
    }

    public class TransactionBaseType
    {
        public IDKMEHR Id { get; set; }
        [System.Xml.Serialization.XmlElement("cd", typeof(CDTRANSACTION))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public void setId(IDKMEHR aId) => Id = aId;
        public java.util.List getCds() => Cds;
    }

    public class GetTransactionSetResponse
    {
        /// <summary>
        /// A fresh response here already has an empty acknowledge, whereas a JAXB response leaves
        /// the acknowledge null until it is set.
        /// </summary>
        public AcknowledgeType Acknowledge { get; set; } = new AcknowledgeType();
        public Kmehrmessage Kmehrmessage { get; set; }
        public AcknowledgeType getAcknowledge() => Acknowledge;
        public Kmehrmessage getKmehrmessage() => Kmehrmessage;
    }
}

namespace be.ehealth.businessconnector.hubv3.session
{
    public static class HubSessionServiceFactory
    {
        private static readonly HubService _service = new HubService();
        public static HubService getHubService() => _service;
    }

    /// <summary>
    /// Replaces the intrahub service: answers the transaction set /subject/INSS/medication-scheme in form "pdf" with a
    /// kmehrmessage whose folder links the patient's scheme, to a care provider (the session's NIHII) with a running
    /// therapeutic link or giving a break-the-glass reason; anything else gets an acknowledge error and no message.
    /// </summary>
    public class HubService
    {
        public GetTransactionSetResponse getTransactionSet(PatientIdType aPatient, TransactionBaseType aTransaction) =>
            getTransactionSet(aPatient, aTransaction, null);

        public GetTransactionSetResponse getTransactionSet(PatientIdType aPatient, TransactionBaseType aTransaction, string aBreakTheGlass)
        {
            var response = new GetTransactionSetResponse();
            var inss = StandIn.Id(aPatient.Ids, IDPATIENTschemes.INSS);
            var nihii = SessionUtil.getNihii11();
            var document = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "medschema-" + inss + ".pdf");
            // Answered locally rather than by the hub. The checks run transaction, then
            // therapeutic link, then file, so a pdf request for a patient with neither a link nor
            // a file fails with NO_THERAPEUTIC_LINK. Any non-empty break-the-glass reason skips
            // only the link check.
            if (aTransaction.Id?.Value != "/subject/" + inss + "/medication-scheme" || StandIn.Id(aTransaction.Cds, CDTRANSACTIONschemes.CD_HUBSERVICE) != "pdf")
                return Fail(response, "UNKNOWN_TRANSACTION", "Only the medication scheme of the patient asked for can be given, as pdf");
            if (string.IsNullOrEmpty(aBreakTheGlass) && !TherLinkService.HasRunningLink(inss, nihii))
                return Fail(response, "NO_THERAPEUTIC_LINK", "Care provider " + nihii + " has no therapeutic link with patient " + inss);
            if (!File.Exists(document))
                return Fail(response, "UNKNOWN_PATIENT", "No medication scheme is known for patient " + inss);
            var folder = new FolderType { Patient = new PersonType() };
            folder.Patient.Ids.add(new IDPATIENT { S = IDPATIENTschemes.INSS, SV = "1.0", Value = inss });
            folder.Lnks.add(new LnkType { Value = File.ReadAllBytes(document) });
            response.Kmehrmessage = new Kmehrmessage();
            response.Kmehrmessage.Folders.add(folder);
            return response;
        }

        private static GetTransactionSetResponse Fail(GetTransactionSetResponse aResponse, string aCode, string aDescription)
        {
            var error = new ErrorType { Description = new TextType { L = "en", Value = aDescription } };
            error.Cds.add(new CDERROR { S = "CD-ERROR", SV = "1.0", Value = aCode });
            aResponse.Acknowledge.Iscomplete = false;
            aResponse.Acknowledge.Errors.add(error);
            return aResponse;
        }
    }
}
