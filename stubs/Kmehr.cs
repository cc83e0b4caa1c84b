// Stand-in for the KMEHR schema classes (be.fgov.ehealth.standards.kmehr.*): plain classes whose state is public
// properties, reached both through the properties and through getX/setX; code lists are Java-enum classes.
using System.Xml.Serialization;

namespace be.fgov.ehealth.standards.kmehr
{
    /// <summary>A KMEHR code or id: scheme S, SV and SL as attributes, the value as text.</summary>
    public abstract class KmehrCode<TScheme>
    {
        [XmlAttribute] public TScheme S { get; set; }
        [XmlAttribute] public string SV { get; set; }
        [XmlAttribute] public string SL { get; set; }
        [XmlText] public string Value { get; set; }
        public TScheme getS() => S;
        public void setS(TScheme aS) => S = aS;
        public string getSV() => SV;
        public void setSV(string aSV) => SV = aSV;
        public string getSL() => SL;
        public void setSL(string aSL) => SL = aSL;
        public string getValue() => Value;
        public void setValue(string aValue) => Value = aValue;
    }
}

namespace be.fgov.ehealth.standards.kmehr.id.v1
{
    public class IDPATIENTschemes : java.lang.Enum
    {
        private IDPATIENTschemes(string aName, string aValue) : base(aName, aValue) { }
        public static readonly IDPATIENTschemes INSS = new IDPATIENTschemes("INSS", "INSS");
        public static readonly IDPATIENTschemes EID_CARDNO = new IDPATIENTschemes("EID_CARDNO", "EID-CARDNO");
    }

    public class IDPATIENT : KmehrCode<IDPATIENTschemes> { }
}

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
    public class CDSEXvalues : java.lang.Enum
    {
        private CDSEXvalues(string aName, string aValue) : base(aName, aValue) { }
        public static readonly CDSEXvalues FEMALE = new CDSEXvalues("FEMALE", "female");
        public static readonly CDSEXvalues MALE = new CDSEXvalues("MALE", "male");
        public static readonly CDSEXvalues CHANGED = new CDSEXvalues("CHANGED", "changed");
        public static readonly CDSEXvalues UNDEFINED = new CDSEXvalues("UNDEFINED", "undefined");
        public static readonly CDSEXvalues UNKNOWN = new CDSEXvalues("UNKNOWN", "unknown");
    }
}

namespace be.fgov.ehealth.standards.kmehr.schema.v1
{
    [XmlRoot("kmehrmessage")]
    public class Kmehrmessage
    {
        public java.util.List Folders { get; } = new java.util.ArrayList();
        public java.util.List getFolders() => Folders;
    }
}
