// Stand-in for the connector's tarification module, the MyCareNet commons it uses (commons core and protocol v2, domain,
// blob builder, mapper) and the messageservices core v1 retrieve-transaction types; TarificationSessionService replaces
// MyCareNet's tarification service.
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using be.ehealth.business.mycarenetcommons.mapper;
using be.ehealth.business.mycarenetdomaincommons.builders;
using be.ehealth.business.mycarenetdomaincommons.domain;
using be.ehealth.businessconnector.genins.service;
using be.ehealth.technicalconnector.idgenerator;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.messageservices.core.v1;
using be.fgov.ehealth.mycarenet.commons.core.v2;
using be.fgov.ehealth.mycarenet.commons.protocol.v2;
using be.fgov.ehealth.mycarenet.standin;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using DateTime = org.joda.time.DateTime;
using TransactionType = be.fgov.ehealth.messageservices.core.v1.TransactionType;

namespace be.fgov.ehealth.messageservices.core.v1
{
    public class RetrieveTransactionRequest
    {
        public RequestType Request { get; set; }
        public SelectRetrieveTransactionType Select { get; set; }
        public void setRequest(RequestType aRequest) => Request = aRequest;
        public void setSelect(SelectRetrieveTransactionType aSelect) => Select = aSelect;
    }

    public class RequestType
    {
        public IDKMEHR Id { get; set; }
        [XmlElement(DataType = "date")] public DateTime Date { get; set; }
        [XmlElement(DataType = "time")] public DateTime Time { get; set; }
        public AuthorType Author { get; set; }
        public void setId(IDKMEHR aId) => Id = aId;
        public void setDate(DateTime aDate) => Date = aDate;
        public void setTime(DateTime aTime) => Time = aTime;
        public void setAuthor(AuthorType aAuthor) => Author = aAuthor;
    }

    public class SelectRetrieveTransactionType
    {
        public PatientType Patient { get; set; }
        public TransactionType Transaction { get; set; }
        public void setPatient(PatientType aPatient) => Patient = aPatient;
        public void setTransaction(TransactionType aTransaction) => Transaction = aTransaction;
    }

    public partial class TransactionType
    {
        public AuthorType Author { get; set; }
        [XmlElement("item", typeof(ItemType))] public java.util.List HeadingsAndItemsAndTexts { get; } = new java.util.ArrayList();
        public void setAuthor(AuthorType aAuthor) => Author = aAuthor;
        public java.util.List getHeadingsAndItemsAndTexts() => HeadingsAndItemsAndTexts;
    }

    public partial class RetrieveTransactionResponse
    {
        public ResponseType Response { get; set; }
        public AcknowledgeType Acknowledge { get; set; }
        public ResponseType getResponse() => Response;
        public AcknowledgeType getAcknowledge() => Acknowledge;
    }

    public class ResponseType
    {
        public IDKMEHR Id { get; set; }
        public IDKMEHR getId() => Id;
    }

    public class AcknowledgeType
    {
        [XmlElement("error", typeof(ErrorMyCarenetType))] public java.util.List Errors { get; } = new java.util.ArrayList();
        public java.util.List getErrors() => Errors;
    }
}

namespace be.fgov.ehealth.mycarenet.commons.core.v2
{
    public partial class RequestType
    {
        public bool IsTest { get; set; }
        public void setIsTest(bool aIsTest) => IsTest = aIsTest;
    }

    public partial class CommonInputType
    {
        public RequestType Request { get; set; }
        public string InputReference { get; set; }
        public RequestType getRequest() => Request;
        public void setInputReference(string aReference) => InputReference = aReference;
    }

    public partial class CareReceiverIdType
    {
        public string Ssin { get; set; }
        public string RegNrWithMut { get; set; }
        public string Mutuality { get; set; }
    }

    public partial class RoutingType
    {
        public CareReceiverIdType CareReceiver { get; set; }
        [XmlElement(DataType = "date")] public DateTime ReferenceDate { get; set; }
        public void setReferenceDate(DateTime aDate) => ReferenceDate = aDate;
    }

    public partial class BlobType
    {
        [XmlAttribute] public string Id { get; set; }
        [XmlAttribute] public string ContentType { get; set; }
        [XmlAttribute] public string ContentEncoding { get; set; }
        [XmlAttribute] public byte[] HashValue { get; set; }
        [XmlText] public byte[] Value { get; set; }
    }

    public partial class ResponseReturnType
    {
        public BlobType Detail { get; set; }
        public BlobType getDetail() => Detail;
    }
}

namespace be.fgov.ehealth.mycarenet.commons.protocol.v2
{
    public partial class TarificationConsultationRequest
    {
        [XmlAttribute] public string Id { get; set; }
        public CommonInputType CommonInput { get; set; }
        public RoutingType Routing { get; set; }
        public BlobType Detail { get; set; }
        public CommonInputType getCommonInput() => CommonInput;
        public RoutingType getRouting() => Routing;
    }

    public partial class TarificationConsultationResponse
    {
        public ResponseReturnType Return { get; set; }
        public ResponseReturnType getReturn() => Return;
    }
}

namespace be.ehealth.business.mycarenetdomaincommons.domain
{
    /// <summary>The patient of a MyCareNet request: by INSS, or by membership number at a mutuality.</summary>
    public partial class CareReceiverId
    {
        public CareReceiverId(string aSsin) { Ssin = aSsin; }
        public CareReceiverId(string aRegNrWithMut, string aMutuality) { RegNrWithMut = aRegNrWithMut; Mutuality = aMutuality; }
        public string Ssin { get; }
        public string RegNrWithMut { get; }
        public string Mutuality { get; }
    }

    public partial class Routing
    {
        public Routing(CareReceiverId aCareReceiver, DateTime aReferenceDate) { CareReceiver = aCareReceiver; ReferenceDate = aReferenceDate; }
        public CareReceiverId CareReceiver { get; }
        public DateTime ReferenceDate { get; }
    }
}

namespace be.ehealth.business.mycarenetdomaincommons.builders
{
    public static partial class RequestBuilderFactory
    {
        /// <summary>
        /// The project name is ignored and a plain builder is returned, where the connector reads
        /// the named project's blob settings from its configuration.
        /// </summary>
        public static BlobBuilder getBlobBuilder(string aProjectName) => new BlobBuilder();
    }
}

namespace be.ehealth.business.mycarenetcommons.mapper
{
    public static partial class SendRequestMapper
    {
        public static Blob mapBlobTypeToBlob(BlobType aBlob) => new Blob { Id = aBlob.Id, ContentType = aBlob.ContentType, ContentEncoding = aBlob.ContentEncoding, HashValue = aBlob.HashValue, Content = aBlob.Value };
    }
}

namespace be.ehealth.businessconnector.tarification.builder
{
    public static class TarificationRequestBuilderFactory
    {
        public static RequestObjectBuilder getRequestObjectBuilder() => new RequestObjectBuilder();
    }

    public class RequestObjectBuilder
    {
        /// <summary>A test request routed to the patient, the retrieve-transaction request deflated in its blob.</summary>
        public TarificationConsultationRequest buildConsultationRequest(Routing aRouting, byte[] aContent, string aId) => new TarificationConsultationRequest
        {
            Id = aId,
            CommonInput = new CommonInputType { Request = new be.fgov.ehealth.mycarenet.commons.core.v2.RequestType { IsTest = true } },
            Routing = new RoutingType
            {
                CareReceiver = new CareReceiverIdType { Ssin = aRouting.CareReceiver.Ssin, RegNrWithMut = aRouting.CareReceiver.RegNrWithMut, Mutuality = aRouting.CareReceiver.Mutuality },
                ReferenceDate = aRouting.ReferenceDate
            },
            Detail = ToBlobType(new BlobBuilder().build(aContent, "deflate", "blob", "text/xml", null))
        };

        internal static BlobType ToBlobType(Blob aBlob) =>
            new BlobType { Id = aBlob.Id, ContentType = aBlob.ContentType, ContentEncoding = aBlob.ContentEncoding, HashValue = aBlob.HashValue, Value = aBlob.Content };
    }
}

namespace be.ehealth.businessconnector.tarification.session
{
    using be.ehealth.businessconnector.tarification.builder;

    public static class TarificationSessionServiceFactory
    {
        private static readonly TarificationSessionService _service = new TarificationSessionService();
        public static TarificationSessionService getTarificationSession() => _service;
    }

    /// <summary>
    /// Replacement of MyCareNet's tarification service. Reads the retrieve-transaction request from the blob, finds the
    /// patient in the insurability register and prices each claim by its CD-NIHDI code from the tariff table
    /// (data/tariffs.json); an unknown patient is an acknowledge error pointing at the request's patient element.
    /// </summary>
    public class TarificationSessionService
    {
        /// <summary>The error code of a patient the insurers do not know; the refusal code of a code the table lacks.</summary>
        public const string UnknownPatient = "169", UnknownCode = "201";
        private const string PatientUrl = "/*[local-name()='RetrieveTransactionRequest']/*[local-name()='select']/*[local-name()='patient']";

        /// <summary>
        /// Answers in process, with no session check and no call to MyCareNet, where the
        /// connector's service sends the request under the current session; the request blob is
        /// unpacked and the response is packed, deflated, with the same builder.
        /// </summary>
        public TarificationConsultationResponse consultTarification(TarificationConsultationRequest aRequest)
        {
            var blobs = RequestBuilderFactory.getBlobBuilder("mcn.tarification");
            var request = (RetrieveTransactionRequest)new MarshallerHelper(typeof(RetrieveTransactionRequest), typeof(RetrieveTransactionRequest))
                .toObject(blobs.checkAndRetrieveContent(SendRequestMapper.mapBlobTypeToBlob(aRequest.Detail)));
            var patient = request.Select.Patient;
            var person = InsurabilityRegister.Find(patient.Ids.toArray().OfType<IDPATIENT>().FirstOrDefault()?.Value,
                patient.Insurancymembership?.Id?.Value, patient.Insurancymembership?.Membership);
            var response = new RetrieveTransactionResponse
            {
                Response = new ResponseType { Id = new IDKMEHR { S = IDKMEHRschemes.ID_KMEHR, SV = "1.0", Value = IdGeneratorFactory.getIdGenerator().generateId() } },
                Acknowledge = new AcknowledgeType()
            };
            if (person == null)
            {
                var error = new ErrorMyCarenetType { Url = PatientUrl };
                error.Cds.add(new CDERRORMYCARENET { S = "CD-ERRORMYCARENET", SV = "1.0", Value = UnknownPatient });
                response.Acknowledge.Errors.add(error);
            }
            else
                response.Kmehrmessage = Price(request.Select.Transaction);
            var content = Encoding.UTF8.GetBytes(ConnectorXmlUtils.toString(response));
            return new TarificationConsultationResponse
            {
                Return = new ResponseReturnType { Detail = RequestObjectBuilder.ToBlobType(blobs.build(content, "deflate", "blob", "text/xml", null)) }
            };
        }

        /// <summary>One transaction per claim: the encounter date, the claim, its fee, reimbursement and patient fee (or a refusal), the justification if asked.</summary>
        private static Kmehrmessage Price(TransactionType aAsked)
        {
            var items = aAsked.HeadingsAndItemsAndTexts.toArray().OfType<ItemType>().ToList();
            var encounter = items.First(i => Cd(i) == "encounterdatetime");
            var justification = items.FirstOrDefault(i => Cd(i) == "justification");
            var folder = new FolderType();
            foreach (var claim in items.Where(i => Cd(i) == "claim"))
            {
                var transaction = new be.fgov.ehealth.standards.kmehr.schema.v1.TransactionType();
                transaction.Cds.addAll(aAsked.Cds);
                transaction.Item.add(encounter);
                transaction.Item.add(claim);
                var code = claim.Contents.toArray().OfType<ContentType>().SelectMany(c => c.Cds.toArray().OfType<CDCONTENT>())
                    .FirstOrDefault(c => c.S == CDCONTENTschemes.CD_NIHDI)?.Value;
                if (TariffTable.Find(code) is Tariff tariff)
                {
                    transaction.Item.add(Item("fee", tariff.Fee));
                    transaction.Item.add(Item("reimbursement", tariff.Reimbursement));
                    transaction.Item.add(Item("patientfee", tariff.PatientShare));
                }
                else
                {
                    var refusal = Item("refusal", null);
                    var reason = new ContentType();
                    reason.Cds.add(new CDCONTENT { S = CDCONTENTschemes.CD_MYCARENET_REFUSAL, SV = "1.0", Value = UnknownCode });
                    refusal.Contents.add(reason);
                    refusal.Contents.add(new ContentType { Date = new DateTime() });
                    transaction.Item.add(refusal);
                }
                if (justification != null)
                    transaction.Item.add(justification);
                folder.Transactions.add(transaction);
            }
            var message = new Kmehrmessage();
            message.Folders.add(folder);
            return message;
        }

        private static string Cd(ItemType aItem) => ((CDITEM)aItem.Cds.get(0)).Value;

        private static ItemType Item(string aCd, decimal? aAmount)
        {
            var item = new ItemType();
            item.Cds.add(new CDITEM { S = CDITEMschemes.CD_ITEM, SV = "1.0", Value = aCd });
            if (aAmount != null)
                item.Cost = new CostType { Decimal = new java.math.BigDecimal(aAmount.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)) };
            return item;
        }
    }
}
