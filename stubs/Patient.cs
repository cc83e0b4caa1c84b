// Stand-in for the connector's patient domain (be.ehealth.business.common), the hub services' patient id type and
// the eID card read of the wsconsent builders; the card in the stand-in reader holds the configured identity.
using be.ehealth.technicalconnector.config;
using be.fgov.ehealth.hubservices.core.v2;
using be.fgov.ehealth.standards.kmehr.id.v1;

namespace be.ehealth.business.common.domain
{
    public class Patient
    {
        public string FamilyName { get; private set; }
        public string FirstName { get; private set; }
        public string Inss { get; private set; }
        public string Eid { get; private set; }
        public string Mutuality { get; private set; }
        public string RegNrWithMut { get; private set; }
        public void setFirstName(string aName) => FirstName = aName;
        public void setLastName(string aName) => FamilyName = aName;
        public void setInss(string aInss) => Inss = aInss;
        public void setMutuality(string aMutuality) => Mutuality = aMutuality;
        public void setRegNrWithMut(string aRegNr) => RegNrWithMut = aRegNr;
        public string getInss() => Inss;
        public string getEidCardNumber() => Eid;

        public class Builder
        {
            private readonly Patient _patient = new Patient();
            public Builder withFamilyName(string aName) { _patient.FamilyName = aName; return this; }
            public Builder withFirstName(string aName) { _patient.FirstName = aName; return this; }
            public Builder withInss(string aInss) { _patient.Inss = aInss; return this; }
            public Builder withEid(string aEid) { _patient.Eid = aEid; return this; }
            public Patient build() => _patient;
        }
    }
}

namespace be.ehealth.business.common.util
{
    public static class EidUtils
    {
        /// <summary>
        /// Builds the patient from the configuration properties user.lastname, user.firstname and
        /// user.inss instead of reading an eID card through a card reader as the connector does, so
        /// Eid, Mutuality and RegNrWithMut stay null and getEidCardNumber gives null.
        /// </summary>
        public static be.ehealth.business.common.domain.Patient readFromEidCard()
        {
            var config = ConfigFactory.getConfigValidator();
            return new be.ehealth.business.common.domain.Patient.Builder()
                .withFamilyName(config.getProperty("user.lastname"))
                .withFirstName(config.getProperty("user.firstname"))
                .withInss(config.getProperty("user.inss"))
                .build();
        }
    }
}

namespace be.fgov.ehealth.hubservices.core.v2
{
    public class PatientIdType
    {
        [System.Xml.Serialization.XmlElement("id", typeof(IDPATIENT))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
    }
}

namespace be.ehealth.businessconnector.wsconsent.builders
{
    public static class RequestObjectBuilderFactory
    {
        public static PatientInfoBuilder getPatientInfoBuilder() => new PatientInfoBuilder();
        public static RequestObjectBuilder getRequestObjectBuilder() => new RequestObjectBuilder();
        public static AuthorBuilder getAuthorBuilder() => new AuthorBuilder();
        public static ConsentBuilder getConsentBuilder() => new ConsentBuilder();
    }

    public class PatientInfoBuilder
    {
        public PatientIdType readFromEidCard()
        {
            var result = new PatientIdType();
            result.getIds().add(new IDPATIENT
            {
                S = IDPATIENTschemes.INSS,
                SV = "1.0",
                Value = be.ehealth.business.common.util.EidUtils.readFromEidCard().Inss
            });
            return result;
        }
    }
}
