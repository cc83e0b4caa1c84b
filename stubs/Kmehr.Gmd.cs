// Stand-in for the KMEHR schema classes, codes and ids that the global medical file reads and writes (parts of
// be.fgov.ehealth.standards.kmehr.schema.v1 / cd.v1 / id.v1, declared partial beside Kmehr.cs).
using System.Xml.Serialization;

namespace be.fgov.ehealth.standards.kmehr.schema.v1
{
    public partial class Kmehrmessage
    {
        [XmlElement("folder", typeof(FolderType))] public java.util.List Folders { get; } = new java.util.ArrayList();
        public java.util.List getFolders() => Folders;
    }

    public partial class FolderType
    {
        [XmlElement("transaction", typeof(TransactionType))] public java.util.List Transactions { get; } = new java.util.ArrayList();
        public java.util.List getTransactions() => Transactions;
    }

    public partial class TransactionType
    {
        [XmlElement("cd", typeof(cd.v1.CDTRANSACTION))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement("item", typeof(ItemType))] public java.util.List Item { get; } = new java.util.ArrayList();
        public java.util.List getItem() => Item;
    }

    public partial class ItemType
    {
        [XmlElement("cd", typeof(cd.v1.CDITEM))] public java.util.List Cds { get; } = new java.util.ArrayList();
        [XmlElement("content", typeof(ContentType))] public java.util.List Contents { get; } = new java.util.ArrayList();
        public java.util.List getCds() => Cds;
        public java.util.List getContents() => Contents;
    }

    public partial class ContentType
    {
        public HcpartyType Hcparty { get; set; }
        public HcpartyType getHcparty() => Hcparty;
    }

    public partial class HcpartyType
    {
        [XmlElement("id", typeof(id.v1.IDHCPARTY))] public java.util.List Ids { get; } = new java.util.ArrayList();
        public string Firstname { get; set; }
        public string Familyname { get; set; }
        [XmlElement("address", typeof(AddressType))] public java.util.List Addresses { get; } = new java.util.ArrayList();
        public java.util.List getIds() => Ids;
        public string getFirstname() => Firstname;
        public string getFamilyname() => Familyname;
        public java.util.List getAddresses() => Addresses;
    }

    public partial class AddressType
    {
        [XmlElement("cd", typeof(cd.v1.CDADDRESS))] public java.util.List Cds { get; } = new java.util.ArrayList();
        public string Zip { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string Housenumber { get; set; }
        public string Postboxnumber { get; set; }
        public java.util.List getCds() => Cds;
        public string getZip() => Zip;
        public string getCity() => City;
        public string getStreet() => Street;
        public string getHousenumber() => Housenumber;
        public string getPostboxnumber() => Postboxnumber;
    }

    public partial class MemberinsuranceType
    {
        public id.v1.IDINSURANCE Id { get; set; }
        public string Membership { get; set; }
        public void setId(id.v1.IDINSURANCE aId) => Id = aId;
        public void setMembership(string aMembership) => Membership = aMembership;
    }

    public partial class SexType
    {
        public cd.v1.CDSEX Cd { get; set; }
        public void setCd(cd.v1.CDSEX aCd) => Cd = aCd;
    }
}

namespace be.fgov.ehealth.standards.kmehr.cd.v1
{
    public partial class ObjectFactory
    {
        public CDTRANSACTION createCDTRANSACTION() => new CDTRANSACTION();
    }

    public partial class CDTRANSACTIONschemes : java.lang.Enum
    {
        private CDTRANSACTIONschemes(string aValue) : base(aValue) { }
        public static readonly CDTRANSACTIONschemes CD_TRANSACTION_MYCARENET = new("CD-TRANSACTION-MYCARENET");
    }

    public partial class CDTRANSACTION : KmehrCode<CDTRANSACTIONschemes> { }

    public partial class CDITEMschemes : java.lang.Enum
    {
        private CDITEMschemes(string aValue) : base(aValue) { }
        public static readonly CDITEMschemes CD_ITEM = new("CD-ITEM");
    }

    public partial class CDITEM : KmehrCode<CDITEMschemes> { }

    public partial class CDADDRESSschemes : java.lang.Enum
    {
        private CDADDRESSschemes(string aValue) : base(aValue) { }
        public static readonly CDADDRESSschemes CD_ADDRESS = new("CD-ADDRESS");
    }

    public partial class CDADDRESS : KmehrCode<CDADDRESSschemes> { }

    public partial class CDSEX : KmehrCode<string, CDSEXvalues> { }
}

namespace be.fgov.ehealth.standards.kmehr.id.v1
{
    public partial class IDHCPARTYschemes : java.lang.Enum
    {
        private IDHCPARTYschemes(string aValue) : base(aValue) { }
        public static readonly IDHCPARTYschemes ID_HCPARTY = new("ID-HCPARTY");
    }

    public partial class IDHCPARTY : KmehrCode<IDHCPARTYschemes> { }

    public partial class IDINSURANCEschemes : java.lang.Enum
    {
        private IDINSURANCEschemes(string aValue) : base(aValue) { }
        public static readonly IDINSURANCEschemes ID_INSURANCE = new("ID-INSURANCE");
    }

    public partial class IDINSURANCE : KmehrCode<IDINSURANCEschemes> { }
}

/// <summary>
/// IDPATIENTschemes.ID_PATIENT ("ID-PATIENT") for as long as Kmehr.cs declares IDPATIENTschemes without it and without
/// `partial` (Kmehr.cs is not edited here); in the global namespace so that the fully qualified use in src/gmd finds it.
/// Goes once Kmehr.cs holds the constant.
/// </summary>
public static class IDPATIENTschemesGmd
{
    private static readonly be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENTschemes _idPatient =
        (be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENTschemes)System.Activator.CreateInstance(typeof(be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENTschemes),
            System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { "ID-PATIENT" }, null);
    extension(be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENTschemes) { public static be.fgov.ehealth.standards.kmehr.id.v1.IDPATIENTschemes ID_PATIENT => _idPatient; }
}
