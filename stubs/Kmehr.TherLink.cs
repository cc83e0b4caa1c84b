// Stand-in for the KMEHR classes that therapeutic links and consent use (be.fgov.ehealth.standards.kmehr.*): errors,
// texts, care parties and their ids, consent and link type codes.
using System.Xml.Serialization;

namespace be.fgov.ehealth.standards.kmehr.id.v1
{
    public partial class IDHCPARTYschemes : java.lang.Enum
    {
        private IDHCPARTYschemes(string aValue) : base(aValue) { }
        public static readonly IDHCPARTYschemes ID_HCPARTY = new("ID-HCPARTY");
        public static readonly IDHCPARTYschemes INSS = new("INSS");
    }

    public partial class IDHCPARTY : KmehrCode<IDHCPARTYschemes> { }
}

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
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
    public partial class ErrorType
    {
        public dt.v1.TextType Description { get; set; }
        public dt.v1.TextType getDescription() => Description;
    }

    public partial class HcpartyType
    {
        [XmlElement("id", typeof(id.v1.IDHCPARTY))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public string Firstname { get; set; }
        public string Familyname { get; set; }
        public java.util.List getIds() => Ids;
        public string getFirstname() => Firstname;
        public string getFamilyname() => Familyname;
    }
}
