// Stand-in for the MyCareNet KMEHR schema classes (be.fgov.ehealth.standards.kmehr.mycarenet.*) and the MyCareNet
// message service types around them (be.fgov.ehealth.messageservices.mycarenet.core.v1): plain classes whose state is
// public properties, reached both through the properties and through getX/setX.
using System.Xml.Serialization;
using be.fgov.ehealth.standards.kmehr;
using be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.dt.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.id.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1;

namespace be.fgov.ehealth.standards.kmehr.mycarenet.id.v1
{
    public class IDKMEHR : KmehrCode<string> { }
    public class IDHCPARTY : KmehrCode<string> { }
    public class IDPATIENT : KmehrCode<string> { }
    public class IDINSURANCE : KmehrCode<string> { }
}

namespace be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1
{
    public class CDITEMschemes : java.lang.Enum
    {
        private CDITEMschemes(string aValue) : base(aValue) { }
        public static readonly CDITEMschemes CD_ITEM = new("CD-ITEM");
        public static readonly CDITEMschemes CD_ITEM_MYCARENET = new("CD-ITEM-MYCARENET");
    }

    public class CDITEM : KmehrCode<CDITEMschemes> { }

    public class CDCONTENTschemes : java.lang.Enum
    {
        private CDCONTENTschemes(string aValue) : base(aValue) { }
        public static readonly CDCONTENTschemes CD_NIHDI = new("CD-NIHDI");
        public static readonly CDCONTENTschemes CD_NIHDI_RELATEDSERVICE = new("CD-NIHDI-RELATEDSERVICE");
        public static readonly CDCONTENTschemes CD_ISO_3950 = new("CD-ISO-3950");
        public static readonly CDCONTENTschemes LOCAL = new("LOCAL");
    }

    public class CDCONTENT : KmehrCode<CDCONTENTschemes> { }

    public class CDLIFECYCLEvalues : java.lang.Enum
    {
        private CDLIFECYCLEvalues(string aValue) : base(aValue) { }
        /// <summary>
        /// Only cancelled is defined here, whereas the CD-LIFECYCLE value list of the KMEHR
        /// standard has many more, such as active and completed.
        /// </summary>
        public static readonly CDLIFECYCLEvalues CANCELLED = new("cancelled");
    }

    public class CDLIFECYCLE : KmehrCode<string, CDLIFECYCLEvalues> { }
    public class CDTRANSACTION : KmehrCode<string> { }
    public class CDHCPARTY : KmehrCode<string> { }
    public class CDSEX : KmehrCode<string> { }
    public class CDERRORMYCARENET : KmehrCode<string> { }
}

namespace be.fgov.ehealth.standards.kmehr.mycarenet.dt.v1
{
    public class TextType
    {
        [XmlAttribute] public string L { get; set; }
        [XmlText] public string Value { get; set; }
        public string getValue() => Value;
    }
}

namespace be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1
{
    [XmlRoot("kmehrmessage")]
    public class Kmehrmessage
    {
        public HeaderType Header { get; set; }
        [XmlElement("folder", typeof(FolderType))] public java.util.List Folders { get; } = new java.util.ArrayList();
        public java.util.List getFolders() => Folders;
    }

    public class HeaderType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public org.joda.time.DateTime Time { get; set; }
        public AuthorType Sender { get; set; }
    }

    public class AuthorType
    {
        [XmlElement("hcparty", typeof(HcpartyType))] public java.util.List Hcparties { get; } = new java.util.ArrayList();
    }

    public class HcpartyType
    {
        [XmlElement("id", typeof(IDHCPARTY))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDHCPARTY))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Firstname { get; set; }
        public string Familyname { get; set; }
    }

    public class FolderType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public PersonType Patient { get; set; }
        [XmlElement("transaction", typeof(TransactionType))] public java.util.List Transactions { get; } = new java.util.ArrayList();
        public java.util.List getTransactions() => Transactions;
    }

    public class PersonType
    {
        [XmlElement("id", typeof(IDPATIENT))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public string Firstname { get; set; }
        public string Familyname { get; set; }
        public SexType Sex { get; set; }
        public MemberinsuranceType Insurancymembership { get; set; }
    }

    public class SexType
    {
        public CDSEX Cd { get; set; }
    }

    public class MemberinsuranceType
    {
        public IDINSURANCE Id { get; set; }
        public string Membership { get; set; }
    }

    public class TransactionType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDTRANSACTION))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public org.joda.time.DateTime Time { get; set; }
        public bool? Iscomplete { get; set; }
        public bool? Isvalidated { get; set; }
        [XmlElement("item", typeof(ItemType))] public java.util.List Items { get; } = new java.util.ArrayList();
        public java.util.List getItem() => Items;
    }

    public class ItemType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDITEM))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement("content", typeof(ContentType))] public java.util.List Contents { get; } = new java.util.ArrayList();
        public CostType Cost { get; set; }
        public LifecycleType Lifecycle { get; set; }
        public java.util.List getCds() => Cds;
        public java.util.List getContents() => Contents;
        public CostType getCost() => Cost;
        public LifecycleType getLifecycle() => Lifecycle;
    }

    public class ContentType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement("cd", typeof(CDCONTENT))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public HcpartyType Hcparty { get; set; }
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public org.joda.time.DateTime Time { get; set; }
        [XmlElement("text", typeof(TextType))] public java.util.List Texts { get; } = new java.util.ArrayList();
        public java.util.List getCds() => Cds;
        public org.joda.time.DateTime getDate() => Date;
        public java.util.List getTexts() => Texts;
    }

    public class CostType
    {
        public java.math.BigDecimal Decimal { get; set; }
        public java.math.BigDecimal getDecimal() => Decimal;
    }

    public class LifecycleType
    {
        public CDLIFECYCLE Cd { get; set; }
        public CDLIFECYCLE getCd() => Cd;
    }

    public class ErrorMyCarenetType
    {
        [XmlElement("cd", typeof(CDERRORMYCARENET))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public TextType Description { get; set; }
        public string Url { get; set; }
        public java.util.List getCds() => Cds;
        public TextType getDescription() => Description;
        public string getUrl() => Url;
    }
}

namespace be.fgov.ehealth.messageservices.mycarenet.core.v1
{
    /// <summary>The MyCareNet envelope of a kmehrmessage: who asks, when, and the message.</summary>
    public class SendTransactionRequest
    {
        public RequestType Request { get; set; }
        public Kmehrmessage Kmehrmessage { get; set; }
        public RequestType getRequest() => Request;
    }

    public class RequestType
    {
        public IDKMEHR Id { get; set; }
        public AuthorType Author { get; set; }
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public org.joda.time.DateTime Time { get; set; }
        public IDKMEHR getId() => Id;
    }

    public class SendTransactionResponse
    {
        public ResponseType Response { get; set; }
        public AcknowledgeType Acknowledge { get; set; }
        public Kmehrmessage Kmehrmessage { get; set; }
        public ResponseType getResponse() => Response;
        public AcknowledgeType getAcknowledge() => Acknowledge;
        public Kmehrmessage getKmehrmessage() => Kmehrmessage;
    }

    public class ResponseType
    {
        public IDKMEHR Id { get; set; }
        [XmlElement(DataType = "date")] public org.joda.time.DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public org.joda.time.DateTime Time { get; set; }
        public IDKMEHR getId() => Id;
    }

    public class AcknowledgeType
    {
        public bool Iscomplete { get; set; }
        [XmlElement("error", typeof(ErrorMyCarenetType))] public java.util.List Errors { get; } = new java.util.ArrayList();
        public java.util.List getErrors() => Errors;
    }
}
