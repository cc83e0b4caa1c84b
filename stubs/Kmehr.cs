// Stand-in for the KMEHR schema classes (be.fgov.ehealth.standards.kmehr.*): plain classes whose state is public
// properties, reached both through the properties and through getX/setX; code lists are Java-enum classes.
using System.Xml.Serialization;

namespace be.fgov.ehealth.standards.kmehr
{
    /// <summary>A KMEHR code or id: scheme S, SV and SL as attributes, the value as text.</summary>
    public abstract class KmehrCode<TScheme, TValue>
    {
        [XmlAttribute] public TScheme S { get; set; }
        [XmlAttribute] public string SV { get; set; }
        [XmlAttribute] public string SL { get; set; }
        [XmlText] public TValue Value { get; set; }
        public TScheme getS() => S;
        public void setS(TScheme aS) => S = aS;
        public string getSV() => SV;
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
    public class IDPATIENTschemes : java.lang.Enum
    {
        private IDPATIENTschemes(string aValue) : base(aValue) { }
        public static readonly IDPATIENTschemes INSS = new("INSS");
        public static readonly IDPATIENTschemes EID_CARDNO = new("EID-CARDNO");
    }

    public class IDPATIENT : KmehrCode<IDPATIENTschemes> { }
}

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
    public class CDSEXvalues : java.lang.Enum
    {
        private CDSEXvalues(string aValue) : base(aValue) { }
        public static readonly CDSEXvalues FEMALE = new("female");
        public static readonly CDSEXvalues MALE = new("male");
        public static readonly CDSEXvalues CHANGED = new("changed");
        public static readonly CDSEXvalues UNDEFINED = new("undefined");
        public static readonly CDSEXvalues UNKNOWN = new("unknown");
    }
}

namespace be.fgov.ehealth.standards.kmehr.schema.v1
{
    [XmlRoot("kmehrmessage")]
    public partial class Kmehrmessage
    {
    }
}
