// Stand-in for the KMEHR schema classes, codes and code lists that tarification adds to those of Kmehr.cs (to be folded into it).
using System.Xml.Serialization;
using org.joda.time;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
    public partial class CDITEMvalues
    {
        public static readonly CDITEMvalues CLAIM = new("claim");
        public static readonly CDITEMvalues JUSTIFICATION = new("justification");
        public static readonly CDITEMvalues ENCOUNTERDATETIME = new("encounterdatetime");
    }

    public partial class CDCONTENTschemes
    {
        public static readonly CDCONTENTschemes CD_NIHDI = new("CD-NIHDI");
        public static readonly CDCONTENTschemes CD_NIHDI_RELATEDSERVICE = new("CD-NIHDI-RELATEDSERVICE");
        public static readonly CDCONTENTschemes CD_ISO_3950 = new("CD-ISO-3950");
        public static readonly CDCONTENTschemes CD_MYCARENET_REFUSAL = new("CD-MYCARENET-REFUSAL");
        public static readonly CDCONTENTschemes CD_MYCARENET_JUSTIFICATION = new("CD-MYCARENET-JUSTIFICATION");
    }

    public partial class CDTRANSACTIONMYCARENETvalues : java.lang.Enum
    {
        private CDTRANSACTIONMYCARENETvalues(string aValue) : base(aValue) { }
        public static readonly CDTRANSACTIONMYCARENETvalues TARIFF = new("tariff");
    }

    public partial class CDERRORMYCARENET : KmehrCode<string> { }
}

namespace be.fgov.ehealth.standards.kmehr.schema.v1
{
    public partial class HcpartyType
    {
        public void setFirstname(string aFirstname) => Firstname = aFirstname;
        public void setFamilyname(string aFamilyname) => Familyname = aFamilyname;
    }

    public partial class ItemType
    {
        public CostType Cost { get; set; }
        public CostType getCost() => Cost;
    }

    public partial class ContentType
    {
        [XmlElement("id", typeof(IDKMEHR))] public java.util.List Ids { get; } = new java.util.ArrayList();
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
        public java.util.List getIds() => Ids;
        public DateTime getDate() => Date;
        public void setDate(DateTime aDate) => Date = aDate;
    }

    public partial class CostType
    {
        public java.math.BigDecimal Decimal { get; set; }
        public java.math.BigDecimal getDecimal() => Decimal;
    }

    /// <summary>A MyCareNet error: its codes and the XPath (url) of the element of the request it is about.</summary>
    public partial class ErrorMyCarenetType
    {
        [XmlElement("cd", typeof(CDERRORMYCARENET))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Url { get; set; }
        public java.util.List getCds() => Cds;
        public string getUrl() => Url;
    }
}
