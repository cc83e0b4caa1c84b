// Stand-in for the KMEHR schema members the medication scheme reads (error codes, folder links); folded into Kmehr.cs.
using System.Xml.Serialization;

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
    public partial class CDERROR : KmehrCode<string> { }

    public partial class CDTRANSACTIONschemes : java.lang.Enum
    {
        public static readonly CDTRANSACTIONschemes CD_HUBSERVICE = new("CD-HUBSERVICE");
    }
}

namespace be.fgov.ehealth.standards.kmehr.schema.v1
{
    public partial class ErrorType
    {
        [XmlElement("cd", typeof(cd.v1.CDERROR))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public java.util.List getCds() => Cds;
    }

    public partial class FolderType
    {
        [XmlElement("lnk", typeof(LnkType))] public java.util.List Lnks { get; } = new java.util.ArrayList();
        public java.util.List getLnks() => Lnks;
    }

    /// <summary>A link carrying a document in the message itself, the content as base64 text.</summary>
    public partial class LnkType
    {
        [XmlText] public byte[] Value { get; set; }
        public byte[] getValue() => Value;
    }
}
