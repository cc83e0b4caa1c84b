// Stand-in for the KMEHR schema classes (be.fgov.ehealth.standards.kmehr.*) and the connector's KMEHR helpers
// (HcPartyBuilder, IdGeneratorFactory): plain classes whose state is public properties, reached both through the
// properties and through getX/setX; code lists are Java-enum classes.
using System.Xml.Serialization;
using org.joda.time;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.dt.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;

namespace be.fgov.ehealth.standards.kmehr
{
    /// <summary>A KMEHR code or id: scheme S, SV and SL as attributes, the value as text.</summary>
    public abstract class KmehrCode<TScheme, TValue>
    {
        /// <summary>
        /// Every scheme starts null here, whereas the JAXB classes return the schema's fixed text
        /// from getS() while it is unset for codes whose S is fixed, such as CD-SEX or CD-ERROR.
        /// </summary>
        [XmlAttribute] public TScheme S { get; set; }
        [XmlAttribute] public string SV { get; set; }
        [XmlAttribute] public string SL { get; set; }
        [XmlText] public TValue Value { get; set; }
        public TScheme getS() => S;
        public void setS(TScheme aS) => S = aS;
        public void setSV(string aSV) => SV = aSV;
        public string getSL() => SL;
        public void setSL(string aSL) => SL = aSL;
        public TValue getValue() => Value;
        public void setValue(TValue aValue) => Value = aValue;
    }

    /// <summary>The usual case: a code list class as scheme and a plain text value.</summary>
    public abstract class KmehrCode<TScheme> : KmehrCode<TScheme, string> { }
}

namespace be.fgov.ehealth.standards.kmehr.id.v1
{
    public partial class IDPATIENTschemes : java.lang.Enum
    {
        private IDPATIENTschemes(string aValue) : base(aValue) { }
        public static readonly IDPATIENTschemes INSS = new("INSS");
        public static readonly IDPATIENTschemes EID_CARDNO = new("EID-CARDNO");
        public static readonly IDPATIENTschemes ID_PATIENT = new("ID-PATIENT");
    }

    public partial class IDPATIENT : KmehrCode<IDPATIENTschemes> { }

    public partial class IDKMEHRschemes : java.lang.Enum
    {
        private IDKMEHRschemes(string aValue) : base(aValue) { }
        public static readonly IDKMEHRschemes ID_KMEHR = new("ID-KMEHR");
        public static readonly IDKMEHRschemes LOCAL = new("LOCAL");
    }

    public partial class IDKMEHR : KmehrCode<IDKMEHRschemes> { }

    public partial class IDHCPARTYschemes : java.lang.Enum
    {
        private IDHCPARTYschemes(string aValue) : base(aValue) { }
        public static readonly IDHCPARTYschemes ID_HCPARTY = new("ID-HCPARTY");
        public static readonly IDHCPARTYschemes INSS = new("INSS");
    }

    public partial class IDHCPARTY : KmehrCode<IDHCPARTYschemes> { }

    public partial class IDINSURANCEschemes : java.lang.Enum
    {
        private IDINSURANCEschemes(string aValue) : base(aValue) { }
        public static readonly IDINSURANCEschemes ID_INSURANCE = new("ID-INSURANCE");
    }

    public partial class IDINSURANCE : KmehrCode<IDINSURANCEschemes> { }
}

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
    public partial class CDSEXvalues : java.lang.Enum
    {
        /// <summary>
        /// No fromValue() exists here, unlike the JAXB enums, so a code text such as "female"
        /// cannot be turned back into its constant.
        /// </summary>
        private CDSEXvalues(string aValue) : base(aValue) { }
        public static readonly CDSEXvalues FEMALE = new("female");
        public static readonly CDSEXvalues MALE = new("male");
        public static readonly CDSEXvalues CHANGED = new("changed");
        public static readonly CDSEXvalues UNDEFINED = new("undefined");
        public static readonly CDSEXvalues UNKNOWN = new("unknown");
    }

    public partial class CDSEX : KmehrCode<string, CDSEXvalues> { }
    public partial class CDSTANDARD : KmehrCode<string> { }

    public partial class CDEXTERNALSOURCEschemes : java.lang.Enum
    {
        private CDEXTERNALSOURCEschemes(string aValue) : base(aValue) { }
        public static readonly CDEXTERNALSOURCEschemes CD_EXTERNALSOURCE = new("CD-EXTERNALSOURCE");
    }

    public partial class CDEXTERNALSOURCE : KmehrCode<CDEXTERNALSOURCEschemes> { }

    public partial class CDHCPARTYschemes : java.lang.Enum
    {
        private CDHCPARTYschemes(string aValue) : base(aValue) { }
        public static readonly CDHCPARTYschemes CD_HCPARTY = new("CD-HCPARTY");
    }

    public partial class CDHCPARTYvalues : java.lang.Enum
    {
        private CDHCPARTYvalues(string aValue) : base(aValue) { }
        public static readonly CDHCPARTYvalues PERSPHYSICIAN = new("persphysician");
        public static readonly CDHCPARTYvalues PERSDENTIST = new("persdentist");
        public static readonly CDHCPARTYvalues APPLICATION = new("application");
    }

    public partial class CDHCPARTY : KmehrCode<CDHCPARTYschemes> { }

    public partial class CDTELECOMschemes : java.lang.Enum
    {
        private CDTELECOMschemes(string aValue) : base(aValue) { }
        public static readonly CDTELECOMschemes CD_ADDRESS = new("CD-ADDRESS");
        public static readonly CDTELECOMschemes CD_TELECOM = new("CD-TELECOM");
    }

    public partial class CDTELECOMvalues : java.lang.Enum
    {
        private CDTELECOMvalues(string aValue) : base(aValue) { }
        public static readonly CDTELECOMvalues PHONE = new("phone");
        public static readonly CDTELECOMvalues EMAIL = new("email");
    }

    public partial class CDTELECOM : KmehrCode<CDTELECOMschemes> { }

    public partial class CDADDRESSschemes : java.lang.Enum
    {
        private CDADDRESSschemes(string aValue) : base(aValue) { }
        public static readonly CDADDRESSschemes CD_ADDRESS = new("CD-ADDRESS");
    }

    public partial class CDADDRESSvalues : java.lang.Enum
    {
        private CDADDRESSvalues(string aValue) : base(aValue) { }
        public static readonly CDADDRESSvalues WORK = new("work");
    }

    public partial class CDADDRESS : KmehrCode<CDADDRESSschemes> { }

    public partial class CDCOUNTRYschemes : java.lang.Enum
    {
        private CDCOUNTRYschemes(string aValue) : base(aValue) { }
        public static readonly CDCOUNTRYschemes CD_FED_COUNTRY = new("CD-FED-COUNTRY");
    }

    public partial class CDCOUNTRY : KmehrCode<CDCOUNTRYschemes> { }

    public partial class CDTRANSACTIONschemes : java.lang.Enum
    {
        private CDTRANSACTIONschemes(string aValue) : base(aValue) { }
        public static readonly CDTRANSACTIONschemes CD_TRANSACTION = new("CD-TRANSACTION");
        public static readonly CDTRANSACTIONschemes CD_TRANSACTION_MYCARENET = new("CD-TRANSACTION-MYCARENET");
        public static readonly CDTRANSACTIONschemes CD_HUBSERVICE = new("CD-HUBSERVICE");
    }

    public partial class CDTRANSACTIONvalues : java.lang.Enum
    {
        private CDTRANSACTIONvalues(string aValue) : base(aValue) { }
        public static readonly CDTRANSACTIONvalues PHARMACEUTICALPRESCRIPTION = new("pharmaceuticalprescription");
    }

    public partial class CDTRANSACTION : KmehrCode<CDTRANSACTIONschemes> { }

    public partial class CDHEADINGschemes : java.lang.Enum
    {
        private CDHEADINGschemes(string aValue) : base(aValue) { }
        public static readonly CDHEADINGschemes CD_HEADING = new("CD-HEADING");
    }

    public partial class CDHEADINGvalues : java.lang.Enum
    {
        private CDHEADINGvalues(string aValue) : base(aValue) { }
        public static readonly CDHEADINGvalues PRESCRIPTION = new("prescription");
    }

    public partial class CDHEADING : KmehrCode<CDHEADINGschemes> { }

    public partial class CDITEMschemes : java.lang.Enum
    {
        private CDITEMschemes(string aValue) : base(aValue) { }
        public static readonly CDITEMschemes CD_ITEM = new("CD-ITEM");
    }

    public partial class CDITEMvalues : java.lang.Enum
    {
        private CDITEMvalues(string aValue) : base(aValue) { }
        public static readonly CDITEMvalues MEDICATION = new("medication");
        public static readonly CDITEMvalues CLAIM = new("claim");
        public static readonly CDITEMvalues JUSTIFICATION = new("justification");
        public static readonly CDITEMvalues ENCOUNTERDATETIME = new("encounterdatetime");
    }

    public partial class CDITEM : KmehrCode<CDITEMschemes> { }

    public partial class CDCONTENTschemes : java.lang.Enum
    {
        private CDCONTENTschemes(string aValue) : base(aValue) { }
        public static readonly CDCONTENTschemes LOCAL = new("LOCAL");
        public static readonly CDCONTENTschemes CD_NIHDI = new("CD-NIHDI");
        public static readonly CDCONTENTschemes CD_NIHDI_RELATEDSERVICE = new("CD-NIHDI-RELATEDSERVICE");
        public static readonly CDCONTENTschemes CD_ISO_3950 = new("CD-ISO-3950");
        public static readonly CDCONTENTschemes CD_MYCARENET_REFUSAL = new("CD-MYCARENET-REFUSAL");
        public static readonly CDCONTENTschemes CD_MYCARENET_JUSTIFICATION = new("CD-MYCARENET-JUSTIFICATION");
    }

    public partial class CDCONTENT : KmehrCode<CDCONTENTschemes> { }

    public partial class CDDRUGCNKschemes : java.lang.Enum
    {
        private CDDRUGCNKschemes(string aValue) : base(aValue) { }
        public static readonly CDDRUGCNKschemes CD_DRUG_CNK = new("CD-DRUG-CNK");
    }

    public partial class CDDRUGCNK : KmehrCode<CDDRUGCNKschemes> { }

    public partial class CDINNCLUSTERschemes : java.lang.Enum
    {
        private CDINNCLUSTERschemes(string aValue) : base(aValue) { }
        public static readonly CDINNCLUSTERschemes CD_INNCLUSTER = new("CD-INNCLUSTER");
    }

    public partial class CDINNCLUSTER : KmehrCode<CDINNCLUSTERschemes> { }

    public partial class CDLIFECYCLEvalues : java.lang.Enum
    {
        private CDLIFECYCLEvalues(string aValue) : base(aValue) { }
        public static readonly CDLIFECYCLEvalues PRESCRIBED = new("prescribed");
    }

    public partial class CDLIFECYCLE : KmehrCode<string, CDLIFECYCLEvalues> { }

    public partial class CDTEMPORALITYvalues : java.lang.Enum
    {
        private CDTEMPORALITYvalues(string aValue) : base(aValue) { }
        public static readonly CDTEMPORALITYvalues ACUTE = new("acute");
        public static readonly CDTEMPORALITYvalues CHRONIC = new("chronic");
        public static readonly CDTEMPORALITYvalues ONESHOT = new("oneshot");
        public static readonly CDTEMPORALITYvalues REACTIVATION = new("reactivation");
        public static readonly CDTEMPORALITYvalues REMISSION = new("remission");
        public static readonly CDTEMPORALITYvalues SUBACUTE = new("subacute");
    }

    public partial class CDTEMPORALITY : KmehrCode<string, CDTEMPORALITYvalues> { }

    public partial class CDWEEKDAYvalues : java.lang.Enum
    {
        private CDWEEKDAYvalues(string aValue) : base(aValue) { }
        public static readonly CDWEEKDAYvalues MONDAY = new("monday");
        public static readonly CDWEEKDAYvalues TUESDAY = new("tuesday");
        public static readonly CDWEEKDAYvalues WEDNESDAY = new("wednesday");
        public static readonly CDWEEKDAYvalues THURSDAY = new("thursday");
        public static readonly CDWEEKDAYvalues FRIDAY = new("friday");
        public static readonly CDWEEKDAYvalues SATURDAY = new("saturday");
        public static readonly CDWEEKDAYvalues SUNDAY = new("sunday");
    }

    public partial class CDWEEKDAY : KmehrCode<string, CDWEEKDAYvalues> { }

    public partial class CDDAYPERIODvalues : java.lang.Enum
    {
        private CDDAYPERIODvalues(string aValue) : base(aValue) { }
        public static readonly CDDAYPERIODvalues AFTERBREAKFAST = new("afterbreakfast");
        public static readonly CDDAYPERIODvalues AFTERDINNER = new("afterdinner");
        public static readonly CDDAYPERIODvalues AFTERLUNCH = new("afterlunch");
        public static readonly CDDAYPERIODvalues BEFOREBREAKFAST = new("beforebreakfast");
        public static readonly CDDAYPERIODvalues BEFOREDINNER = new("beforedinner");
        public static readonly CDDAYPERIODvalues BEFORELUNCH = new("beforelunch");
        public static readonly CDDAYPERIODvalues BETWEENBREAKFASTANDLUNCH = new("betweenbreakfastandlunch");
        public static readonly CDDAYPERIODvalues BETWEENDINNERANDSLEEP = new("betweendinnerandsleep");
        public static readonly CDDAYPERIODvalues BETWEENLUNCHANDDINNER = new("betweenlunchanddinner");
        public static readonly CDDAYPERIODvalues DURINGBREAKFAST = new("duringbreakfast");
        public static readonly CDDAYPERIODvalues DURINGDINNER = new("duringdinner");
        public static readonly CDDAYPERIODvalues DURINGLUNCH = new("duringlunch");
        public static readonly CDDAYPERIODvalues MORNING = new("morning");
        public static readonly CDDAYPERIODvalues THEHOUROFSLEEP = new("thehourofsleep");
    }

    public partial class CDDAYPERIOD : KmehrCode<string, CDDAYPERIODvalues> { }
    public partial class CDADMINISTRATIONUNIT : KmehrCode<string> { }
    public partial class CDDRUGROUTE : KmehrCode<string> { }
    public partial class CDPERIODICITY : KmehrCode<string> { }

    public partial class CDCONSENTschemes : java.lang.Enum
    {
        private CDCONSENTschemes(string aValue) : base(aValue) { }
        public static readonly CDCONSENTschemes CD_CONSENTTYPE = new("CD-CONSENTTYPE");
    }

    public partial class CDCONSENTvalues : java.lang.Enum
    {
        private CDCONSENTvalues(string aValue) : base(aValue) { }
        public static readonly CDCONSENTvalues RETROSPECTIVE = new("retrospective");
    }

    public partial class CDCONSENT : KmehrCode<CDCONSENTschemes> { }

    public partial class CDTHERAPEUTICLINKschemes : java.lang.Enum
    {
        private CDTHERAPEUTICLINKschemes(string aValue) : base(aValue) { }
        public static readonly CDTHERAPEUTICLINKschemes CD_THERAPEUTICLINKTYPE = new("CD-THERAPEUTICLINKTYPE");
    }

    public partial class CDTHERAPEUTICLINK : KmehrCode<CDTHERAPEUTICLINKschemes> { }

    public partial class ObjectFactory
    {
        /// <summary>
        /// Only CDTRANSACTION can be made through this factory here, while the JAXB ObjectFactory
        /// has a create method for every type of the package.
        /// </summary>
        public CDTRANSACTION createCDTRANSACTION() => new CDTRANSACTION();
    }

    public partial class CDERROR : KmehrCode<string> { }

    public partial class CDTRANSACTIONMYCARENETvalues : java.lang.Enum
    {
        private CDTRANSACTIONMYCARENETvalues(string aValue) : base(aValue) { }
        public static readonly CDTRANSACTIONMYCARENETvalues TARIFF = new("tariff");
    }

    public partial class CDERRORMYCARENET : KmehrCode<string> { }
}

namespace be.fgov.ehealth.standards.kmehr.dt.v1
{
    public partial class TextType
    {
        [XmlAttribute] public string L { get; set; }
        [XmlText] public string Value { get; set; }
        public string getValue() => Value;
    }
}

namespace be.fgov.ehealth.standards.kmehr.schema.v1
{
    [XmlRoot("kmehrmessage")]
    public partial class Kmehrmessage
    {
        public HeaderType Header { get; set; }
        [XmlElement("folder", typeof(FolderType))] public java.util.List Folders { get; } = new java.util.ArrayList();
        public void setHeader(HeaderType aHeader) => Header = aHeader;
        public java.util.List getFolders() => Folders;
    }

    public partial class HeaderType
    {
        public StandardType Standard { get; set; }
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public DateTime Time { get; set; }
        public SenderType Sender { get; set; }
        [XmlElement("recipient", typeof(RecipientType))] public java.util.List Recipients { get; } = new java.util.ArrayList();
        public Externalsource Externalsource { get; set; }
        public void setStandard(StandardType aStandard) => Standard = aStandard;
        public java.util.List getIds() => Ids;
        public void setDate(DateTime aDate) => Date = aDate;
        public void setTime(DateTime aTime) => Time = aTime;
        public void setSender(SenderType aSender) => Sender = aSender;
        public java.util.List getRecipients() => Recipients;
    }

    public partial class StandardType
    {
        public CDSTANDARD Cd { get; set; }
    }

    public partial class Externalsource
    {
        [XmlElement("source", typeof(Source))] public java.util.List Sources { get; } = new java.util.ArrayList();
        public java.util.List getSources() => Sources;
    }

    public partial class Source
    {
        [XmlElement("cd", typeof(CDEXTERNALSOURCE))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Version { get; set; }
        public java.util.List getCds() => Cds;
    }

    public partial class SenderType
    {
        [XmlElement("hcparty", typeof(HcpartyType))] public java.util.List Hcparties { get; } = new java.util.ArrayList();
        public java.util.List getHcparties() => Hcparties;
    }

    public partial class RecipientType
    {
        [XmlElement("hcparty", typeof(HcpartyType))] public java.util.List Hcparties { get; } = new java.util.ArrayList();
        public java.util.List getHcparties() => Hcparties;
    }

    public partial class AuthorType
    {
        [XmlElement("hcparty", typeof(HcpartyType))] public java.util.List Hcparties { get; } = new java.util.ArrayList();
        public java.util.List getHcparties() => Hcparties;
    }

    public partial class HcpartyType
    {
        [XmlElement("id", typeof(IDHCPARTY))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDHCPARTY))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Name { get; set; }
        public string Firstname { get; set; }
        public string Familyname { get; set; }
        [XmlElement("address", typeof(AddressType))] public java.util.List Addresses { get; } = new java.util.ArrayList();
        [XmlElement("telecom", typeof(TelecomType))] public java.util.List Telecoms { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
        public java.util.List getCds() => Cds;
        public java.util.List getAddresses() => Addresses;
        public java.util.List getTelecoms() => Telecoms;
        public string getFirstname() => Firstname;
        public string getFamilyname() => Familyname;
        public void setFirstname(string aFirstname) => Firstname = aFirstname;
        public void setFamilyname(string aFamilyname) => Familyname = aFamilyname;
    }

    public partial class ErrorType
    {
        public dt.v1.TextType Description { get; set; }
        public dt.v1.TextType getDescription() => Description;
        [XmlElement("cd", typeof(cd.v1.CDERROR))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public java.util.List getCds() => Cds;
    }

    public partial class TelecomType
    {
        [XmlElement("cd", typeof(CDTELECOM))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Telecomnumber { get; set; }
        public java.util.List getCds() => Cds;
    }

    public partial class AddressType
    {
        [XmlElement("cd", typeof(CDADDRESS))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public CountryType Country { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string Housenumber { get; set; }
        public java.util.List getCds() => Cds;
        public string Postboxnumber { get; set; }
        public string getZip() => Zip;
        public string getCity() => City;
        public string getStreet() => Street;
        public string getHousenumber() => Housenumber;
        public string getPostboxnumber() => Postboxnumber;
    }

    public partial class CountryType
    {
        public CDCOUNTRY Cd { get; set; }
    }

    public partial class FolderType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public PersonType Patient { get; set; }
        [XmlElement("transaction", typeof(TransactionType))] public java.util.List Transactions { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
        public java.util.List getTransactions() => Transactions;
        [XmlElement("lnk", typeof(LnkType))] public java.util.List Lnks { get; } = new java.util.ArrayList();
        public java.util.List getLnks() => Lnks;
    }

    public partial class PersonType
    {
        [XmlElement("id", typeof(IDPATIENT))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("firstname", typeof(string))] public java.util.List Firstnames { get; } = new java.util.ArrayList();
        public string Familyname { get; set; }
        public DateType Birthdate { get; set; }
        public SexType Sex { get; set; }
        public java.util.List getIds() => Ids;
        public java.util.List getFirstnames() => Firstnames;
    }

    public partial class DateType
    {
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
    }

    public partial class SexType
    {
        public CDSEX Cd { get; set; }
        public void setCd(cd.v1.CDSEX aCd) => Cd = aCd;
    }

    public partial class TransactionType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDTRANSACTION))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public DateTime Time { get; set; }
        public AuthorType Author { get; set; }
        public bool Iscomplete { get; set; }
        public bool Isvalidated { get; set; }
        [XmlElement(DataType = "date")] public DateTime Expirationdate { get; set; }
        [XmlElement("heading", typeof(HeadingType))] public java.util.List Heading { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
        public java.util.List getCds() => Cds;
        public java.util.List getHeading() => Heading;
        [XmlElement("item", typeof(ItemType))] public java.util.List Item { get; } = new java.util.ArrayList();
        public java.util.List getItem() => Item;
    }

    public partial class HeadingType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDHEADING))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement("item", typeof(ItemType))] public java.util.List Item { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
        public java.util.List getCds() => Cds;
        public java.util.List getItem() => Item;
    }

    public partial class ItemType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDITEM))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement("content", typeof(ContentType))] public java.util.List Contents { get; } = new java.util.ArrayList();
        public QuantityType Quantity { get; set; }
        public MomentType Beginmoment { get; set; }
        public LifecycleType Lifecycle { get; set; }
        public TemporalityType Temporality { get; set; }
        public FrequencyType Frequency { get; set; }
        public Posology Posology { get; set; }
        public Regimen Regimen { get; set; }
        public RouteType Route { get; set; }
        public java.util.List getIds() => Ids;
        public java.util.List getCds() => Cds;
        public java.util.List getContents() => Contents;
        public CostType Cost { get; set; }
        public CostType getCost() => Cost;
    }

    public partial class ContentType
    {
        [XmlElement("cd", typeof(CDCONTENT))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public MedicinalProductType Medicinalproduct { get; set; }
        public Substanceproduct Substanceproduct { get; set; }
        public CompoundprescriptionType Compoundprescription { get; set; }
        public java.util.List getCds() => Cds;
        public HcpartyType Hcparty { get; set; }
        public HcpartyType getHcparty() => Hcparty;
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
        public java.util.List getIds() => Ids;
        public DateTime getDate() => Date;
        public void setDate(DateTime aDate) => Date = aDate;
    }

    public partial class MedicinalProductType
    {
        [XmlElement("intendedcd", typeof(CDDRUGCNK))] public java.util.List Intendedcds { get; } = new java.util.ArrayList();
        public string Intendedname { get; set; }
        public java.util.List getIntendedcds() => Intendedcds;
    }

    public partial class Substanceproduct
    {
        public CDINNCLUSTER Intendedcd { get; set; }
        public string Intendedname { get; set; }
    }

    public partial class CompoundprescriptionType
    {
        [XmlElement("magistraltext", typeof(TextType))] public java.util.List Magistraltext { get; } = new java.util.ArrayList();
        public java.util.List getMagistraltext() => Magistraltext;
    }

    public partial class MomentType
    {
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
    }

    public partial class Posology
    {
        public TextType Text { get; set; }
    }

    /// <summary>Intake moments in order: each an optional day (daynumber, date or weekday), a daytime and a quantity.</summary>
    public partial class Regimen
    {
        /// <summary>
        /// A daynumber entry is a uint here, while the schema's positive integer maps to BigInteger
        /// in JAXB.
        /// </summary>
        [XmlElement("daynumber", typeof(uint)), XmlElement("date", typeof(DateTime), DataType = "date"), XmlElement("weekday", typeof(WeekdayType)),
         XmlElement("daytime", typeof(DaytimeType)), XmlElement("quantity", typeof(QuantityType))]
        public java.util.List Entries { get; } = new java.util.ArrayList();
        public java.util.List getEntries() => Entries;
    }

    public partial class WeekdayType
    {
        public CDWEEKDAY Cd { get; set; }
    }

    public partial class DaytimeType
    {
        [XmlElement(DataType = "time")] public DateTime Time { get; set; }
        public DayperiodType Dayperiod { get; set; }
    }

    public partial class DayperiodType
    {
        public CDDAYPERIOD Cd { get; set; }
    }

    public partial class QuantityType
    {
        public java.math.BigDecimal Decimal { get; set; }
        public AdministrationunitType Unit { get; set; }
    }

    public partial class AdministrationunitType
    {
        public CDADMINISTRATIONUNIT Cd { get; set; }
    }

    public partial class LifecycleType
    {
        public CDLIFECYCLE Cd { get; set; }
    }

    public partial class TemporalityType
    {
        public CDTEMPORALITY Cd { get; set; }
    }

    public partial class FrequencyType
    {
        public PeriodicityType Periodicity { get; set; }
    }

    public partial class PeriodicityType
    {
        public CDPERIODICITY Cd { get; set; }
    }

    public partial class RouteType
    {
        public CDDRUGROUTE Cd { get; set; }
    }

    public partial class MemberinsuranceType
    {
        public id.v1.IDINSURANCE Id { get; set; }
        public string Membership { get; set; }
        public void setId(id.v1.IDINSURANCE aId) => Id = aId;
        public void setMembership(string aMembership) => Membership = aMembership;
    }

    public partial class LnkType
    {
        /// <summary>
        /// Only the bytes are kept here. The KMEHR lnk also carries attributes such as TYPE and
        /// MEDIATYPE, which this class has no place for.
        /// </summary>
        [XmlText] public byte[] Value { get; set; }
        public byte[] getValue() => Value;
    }

    public partial class CostType
    {
        public java.math.BigDecimal Decimal { get; set; }
        public java.math.BigDecimal getDecimal() => Decimal;
    }

    public partial class ErrorMyCarenetType
    {
        [XmlElement("cd", typeof(CDERRORMYCARENET))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Url { get; set; }
        public java.util.List getCds() => Cds;
        public string getUrl() => Url;
    }
}

namespace be.ehealth.business.kmehrcommons.builders
{
    using be.fgov.ehealth.standards.kmehr.schema.v1;

    public class HcPartyBuilder
    {
        private readonly HcpartyType _hcparty = new HcpartyType();
        public HcPartyBuilder id(string aSv, string aValue, IDHCPARTYschemes aS) { _hcparty.Ids.add(new IDHCPARTY { SV = aSv, Value = aValue, S = aS }); return this; }
        public HcPartyBuilder cd(string aSv, string aValue, CDHCPARTYschemes aS) { _hcparty.Cds.add(new CDHCPARTY { SV = aSv, Value = aValue, S = aS }); return this; }
        public HcPartyBuilder name(string aName) { _hcparty.Name = aName; return this; }
        public HcpartyType build() => _hcparty;
    }
}

namespace be.ehealth.technicalconnector.idgenerator
{
    /// <summary>Ids unique in the process: "uuid" a UUID, "xsid" one usable as xs:ID (starts with a letter), the default a UUID.</summary>
    public static class IdGeneratorFactory
    {
        public static IdGenerator getIdGenerator() => getIdGenerator("uuid");
        public static IdGenerator getIdGenerator(string aType) => new IdGenerator(aType == "xsid" ? "id" : "");
    }

    public class IdGenerator
    {
        private readonly string _prefix;
        public IdGenerator(string aPrefix) { _prefix = aPrefix; }
        public string generateId() => _prefix + System.Guid.NewGuid().ToString();
    }
}
