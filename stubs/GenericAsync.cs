// Stand-in for the connector's generic asynchronous MyCareNet layer (genericasync, be.cin schema classes, mycarenet commons) and the in-process invoicing mailbox.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using be.cin.mycarenet.esb.common.v2;
using be.cin.nip.async.generic;
using be.ehealth.business.mycarenetcommons.mapper;
using be.ehealth.business.mycarenetdomaincommons.builders;
using be.ehealth.business.mycarenetdomaincommons.domain;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.enumeration;
using be.ehealth.technicalconnector.exception;
using be.ehealth.technicalconnector.handler.domain;
using Newtonsoft.Json;

namespace java.net
{
    public class URI
    {
        private readonly string _value;
        public URI(string aValue) { _value = aValue; }
        public override string ToString() => _value;
    }
}

namespace be.ehealth.technicalconnector.enumeration
{
    public class Charset : java.lang.Enum
    {
        private Charset(string aValue) : base(aValue) { }
        public static readonly Charset UTF_8 = new("UTF-8");
    }
}

namespace be.ehealth.technicalconnector.utils
{
    public static class ConnectorIOUtils
    {
        public static string toString(byte[] aBytes, Charset aCharset) => Encoding.GetEncoding(aCharset.value()).GetString(aBytes);
        public static byte[] toBytes(string aText, Charset aCharset) => Encoding.GetEncoding(aCharset.value()).GetBytes(aText);
    }
}

namespace be.ehealth.technicalconnector.handler.domain
{
    public class WsAddressingHeader
    {
        public WsAddressingHeader(java.net.URI aAction) { Action = aAction; }
        public java.net.URI Action { get; }
        public java.net.URI To { get; set; }
        public java.net.URI MessageID { get; set; }
        public void setMessageID(java.net.URI aId) => MessageID = aId;
    }
}

namespace be.cin.types.v1
{
    public class Blob
    {
        public string Id { get; set; }
        public string ContentType { get; set; }
        public string ContentEncoding { get; set; }
        public string MessageName { get; set; }
        public byte[] HashValue { get; set; }
        public byte[] Value { get; set; }
        public byte[] getHashValue() => HashValue;
    }

    public class TAck
    {
        public string Reference { get; set; }
        public string AppliesTo { get; set; }
        public string ResultMajor { get; set; }
        public string ResultMinor { get; set; }
        public string ResultMessage { get; set; }
        public byte[] Value { get; set; }
        public string getReference() => Reference;
        public string getAppliesTo() => AppliesTo;
        public string getResultMajor() => ResultMajor;
        public string getResultMinor() => ResultMinor;
        public string getResultMessage() => ResultMessage;
        public byte[] getValue() => Value;
    }
}

namespace be.cin.mycarenet.esb.common.v2
{
    public class OrigineType
    {
        public string Package { get; set; }
        public string CareProvider { get; set; }
    }

    public class CommonInputType
    {
        public bool Test { get; set; }
        public string InputReference { get; set; }
        public OrigineType Origin { get; set; }
    }
}

namespace be.cin.nip.async.generic
{
    using be.cin.types.v1;

    public class Post
    {
        public CommonInputType CommonInput { get; set; }
        public Blob Detail { get; set; }
        public byte[] Xades { get; set; }
    }

    public class Query
    {
        public java.lang.Boolean Include { get; set; }
        public java.lang.Integer Max { get; set; }
        public void setInclude(java.lang.Boolean aInclude) => Include = aInclude;
        public void setMax(java.lang.Integer aMax) => Max = aMax;
    }

    public class MsgQuery : Query
    {
        public java.util.List MessageNames { get; } = new java.util.ArrayList();
        public java.util.List getMessageNames() => MessageNames;
    }

    public class Get
    {
        public OrigineType Origin { get; set; }
        public MsgQuery MsgQuery { get; set; }
        public Query TAckQuery { get; set; }
    }

    public class Confirm
    {
        public OrigineType Origin { get; set; }
        public java.util.List MsgHashValues { get; } = new java.util.ArrayList();
        public java.util.List TAckContents { get; } = new java.util.ArrayList();
        public void setOrigin(OrigineType aOrigin) => Origin = aOrigin;
        public java.util.List getMsgHashValues() => MsgHashValues;
        public java.util.List getTAckContents() => TAckContents;
    }

    public class PostResponse
    {
        public TAck Return { get; set; }
        public TAck getReturn() => Return;
    }

    public class MsgResponse
    {
        public Blob Detail { get; set; }
        public Blob getDetail() => Detail;
    }

    public class TAckResponse
    {
        public TAck TAck { get; set; }
        public TAck getTAck() => TAck;
    }

    public class Responses
    {
        public java.util.List MsgResponses { get; } = new java.util.ArrayList();
        public java.util.List TAckResponses { get; } = new java.util.ArrayList();
        public java.util.List getMsgResponses() => MsgResponses;
        public java.util.List getTAckResponses() => TAckResponses;
    }

    public class GetResponse
    {
        public Responses Return { get; set; }
        public Responses getReturn() => Return;
    }
}

namespace be.ehealth.business.mycarenetdomaincommons.domain
{
    public class PackageInfo
    {
        public string PackageName { get; set; }
    }

    public class Origin
    {
        public PackageInfo Package { get; set; }
        public string Nihii { get; set; }
    }

    public class CommonInput
    {
        public bool Test { get; set; }
        public string InputReference { get; set; }
        public Origin Origin { get; set; }
    }

    public class Blob
    {
        public string Id { get; set; }
        public string ContentType { get; set; }
        public string ContentEncoding { get; set; }
        public string MessageName { get; set; }
        public byte[] HashValue { get; set; }
        public byte[] Content { get; set; }
    }
}

namespace be.ehealth.business.mycarenetdomaincommons.util
{
    public static class McnConfigUtil
    {
        public static PackageInfo retrievePackageInfo(string aPrefix) =>
            new PackageInfo { PackageName = ConfigFactory.getConfigValidator().getProperty(aPrefix + ".package.name") };
    }

    public static class WsAddressingUtil
    {
        /// <summary>A header for the action; a mutuality makes it the destination (To), a message id is kept.</summary>
        public static WsAddressingHeader createHeader(string aMutuality, string aAction, string aMessageId = null) =>
            new WsAddressingHeader(new java.net.URI(aAction))
            {
                To = aMutuality == null ? null : new java.net.URI("urn:nip:destination:io:" + aMutuality),
                MessageID = aMessageId == null ? null : new java.net.URI(aMessageId)
            };
    }
}

namespace be.ehealth.business.mycarenetdomaincommons.builders
{
    public static partial class RequestBuilderFactory
    {
        public static CommonBuilder getCommonBuilder(string aProjectName) => new CommonBuilder();
    }

    /// <summary>Origin and common input of a request: the package and the configured care provider.</summary>
    public class CommonBuilder
    {
        public Origin createOrigin(PackageInfo aPackage) => new Origin
        {
            Package = aPackage,
            Nihii = ConfigFactory.getConfigValidator().getProperty("mycarenet.default.careprovider.nihii.value")
        };

        public CommonInput createCommonInput(PackageInfo aPackage, bool aTest, string aReference) =>
            new CommonInput { Test = aTest, InputReference = aReference, Origin = createOrigin(aPackage) };
    }

    public static partial class BlobBuilderFactory
    {
        public static BlobBuilder getBlobBuilder(string aProjectName) => new BlobBuilder();
    }

    /// <summary>A blob holds its content encoded (deflate or as is) and the SHA-256 hash of the plain content.</summary>
    public class BlobBuilder
    {
        public Blob build(byte[] aContent, string aEncoding, string aId, string aContentType, string aMessageName) => new Blob
        {
            Content = aEncoding == "deflate" ? Code(aContent, CompressionMode.Compress) : aContent,
            ContentEncoding = aEncoding, Id = aId, ContentType = aContentType, MessageName = aMessageName,
            HashValue = SHA256.Create().ComputeHash(aContent)
        };

        public byte[] checkAndRetrieveContent(Blob aBlob)
        {
            var content = aBlob.ContentEncoding == "deflate" ? Code(aBlob.Content, CompressionMode.Decompress) : aBlob.Content;
            if (aBlob.HashValue != null && !SHA256.Create().ComputeHash(content).SequenceEqual(aBlob.HashValue))
                throw new TechnicalConnectorException(TechnicalConnectorExceptionValues.ERROR_GENERAL, null, "The blob's content does not match its hash");
            return content;
        }

        private static byte[] Code(byte[] aData, CompressionMode aMode)
        {
            var output = new MemoryStream();
            // In compress mode the deflate stream writes into output. Output is read only after
            // the using block disposes the deflate stream, which flushes the last compressed
            // bytes. In decompress mode it reads from a stream over aData and copies into output.
            using (var deflate = new DeflateStream(aMode == CompressionMode.Compress ? output : new MemoryStream(aData), aMode))
                if (aMode == CompressionMode.Compress)
                    deflate.Write(aData, 0, aData.Length);
                else
                    deflate.CopyTo(output);
            return output.ToArray();
        }
    }
}

namespace be.ehealth.business.mycarenetcommons.mapper
{
    public static partial class SendRequestMapper
    {
        public static be.cin.types.v1.Blob mapBlobToCinBlob(Blob aBlob) => new be.cin.types.v1.Blob
        {
            Id = aBlob.Id, ContentType = aBlob.ContentType, ContentEncoding = aBlob.ContentEncoding,
            MessageName = aBlob.MessageName, HashValue = aBlob.HashValue, Value = aBlob.Content
        };

        public static be.cin.types.v1.Blob mapBlobToBlobType(Blob aBlob) => mapBlobToCinBlob(aBlob);

        public static Blob mapToBlob(be.cin.types.v1.Blob aBlob) => new Blob
        {
            Id = aBlob.Id, ContentType = aBlob.ContentType, ContentEncoding = aBlob.ContentEncoding,
            MessageName = aBlob.MessageName, HashValue = aBlob.HashValue, Content = aBlob.Value
        };
    }
}

namespace be.ehealth.business.mycarenetcommons.builders.util
{
    public static class BlobUtil
    {
        /// <summary>Plain stand-in for the XAdES signature: a small document naming the digest of the blob's content.</summary>
        public static Xades generateXades(be.cin.types.v1.Blob aBlob, string aProjectName) => new Xades
        {
            Value = Encoding.UTF8.GetBytes("<Xades><DigestValue>" + Convert.ToBase64String(SHA256.Create().ComputeHash(aBlob.Value)) + "</DigestValue></Xades>")
        };
    }

    public class Xades
    {
        public byte[] Value { get; set; }
        public byte[] getValue() => Value;
    }
}

namespace be.ehealth.businessconnector.genericasync.mappers
{
    public static class CommonInputMapper
    {
        public static OrigineType mapOrigin(Origin aOrigin) =>
            new OrigineType { Package = aOrigin.Package.PackageName, CareProvider = aOrigin.Nihii };

        public static CommonInputType mapCommonInputType(CommonInput aInput) =>
            new CommonInputType { Test = aInput.Test, InputReference = aInput.InputReference, Origin = mapOrigin(aInput.Origin) };
    }
}

namespace be.ehealth.businessconnector.genericasync.builders
{
    public static class BuilderFactory
    {
        public static RequestObjectBuilder getRequestObjectBuilder(string aProjectName) => new RequestObjectBuilder();
        public static ResponseObjectBuilder getResponseObjectBuilder() => new ResponseObjectBuilder();
    }

    public class RequestObjectBuilder
    {
        public Post buildPostRequest(CommonInputType aInput, be.cin.types.v1.Blob aDetail, byte[] aXades) =>
            new Post { CommonInput = aInput, Detail = aDetail, Xades = aXades };

        public Get buildGetRequest(OrigineType aOrigin, MsgQuery aMsgQuery, Query aTAckQuery) =>
            new Get { Origin = aOrigin, MsgQuery = aMsgQuery, TAckQuery = aTAckQuery };
    }

    public class ResponseObjectBuilder
    {
        /// <summary>Raises a TAck that is not a success as an exception.</summary>
        public void handlePostResponse(PostResponse aResponse)
        {
            var tack = aResponse.getReturn();
            if (tack.ResultMajor != be.ehealth.businessconnector.genericasync.session.GenAsyncService.Success)
                throw new java.lang.Exception(tack.ResultMessage + " (" + tack.ResultMajor + ":" + tack.ResultMinor + ")");
        }
    }
}

namespace be.ehealth.businessconnector.genericasync.session
{
    using be.cin.types.v1;

    public static class GenAsyncSessionServiceFactory
    {
        private static readonly GenAsyncService _service = new GenAsyncService();

        /// <summary>
        /// Every project name gets the same instance, so one mailbox holds the batches, TAcks and
        /// answers of all callers for the life of the process. A valid session is the only check
        /// made.
        /// </summary>
        public static GenAsyncService getGenAsyncService(string aProjectName)
        {
            if (!be.ehealth.technicalconnector.session.Session.getInstance().hasValidSession())
                throw new TechnicalConnectorException(TechnicalConnectorExceptionValues.ERROR_GENERAL, null, "No valid session");
            return _service;
        }
    }

    /// <summary>
    /// Replacement of MyCareNet's asynchronous invoicing service: a mailbox. A post stores the batch and is answered
    /// with a TAck; for each batch it then holds a TAck and the insurer's answer (stubs/data/invoicing.json: insurers
    /// by mutuality) until a confirm names their hashes.
    /// </summary>
    public class GenAsyncService
    {
        public const string Success = "success";
        private readonly List<MsgResponse> _messages = new List<MsgResponse>();
        private readonly List<TAckResponse> _tacks = new List<TAckResponse>();
        /// <summary>
        /// The insurer table maps a mutuality to an insurer name and is read once, when the service
        /// is created.
        /// </summary>
        private readonly Dictionary<string, string> _insurers = JsonConvert.DeserializeObject<Dictionary<string, string>>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "invoicing.json")));
        private int _posted;

        public PostResponse postRequest(Post aPost, WsAddressingHeader aHeader)
        {
            var reference = aPost.CommonInput.InputReference;
            // The destination is the text after the last colon of the To address that
            // WsAddressingUtil.createHeader builds from the mutuality, so a To ending in io:X
            // gives X.
            var mutuality = aHeader.To?.ToString().Split(':').Last() ?? "";
            // The blob is inflated and its hash checked before anything else, so a hash mismatch
            // throws instead of giving a failure TAck.
            var content = new BlobBuilder().checkAndRetrieveContent(SendRequestMapper.mapToBlob(aPost.Detail));
            var tack = new TAck { Reference = reference, AppliesTo = "urn:nip:reference:input:" + reference, ResultMajor = "failure" };
            if (content.Length == 0)
                (tack.ResultMinor, tack.ResultMessage) = ("empty-batch", "The batch has no content");
            else if (!_insurers.TryGetValue(mutuality, out var insurer))
                (tack.ResultMinor, tack.ResultMessage) = ("unknown-destination", "No insurer " + mutuality);
            else
            {
                (tack.ResultMajor, tack.ResultMinor, tack.ResultMessage) = (Success, "accepted", "Batch received");
                // The post counter is hashed ahead of the reference and the content. Posting the
                // same batch twice therefore gives two TAcks with different values, and a confirm
                // of one leaves the other pending.
                tack.Value = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(++_posted + reference).Concat(content).ToArray());
                _tacks.Add(new TAckResponse { TAck = tack });
                // Records are the non-blank lines: content holding a line a, an empty line and a
                // line b counts 2.
                var records = Encoding.UTF8.GetString(content).Split('\n').Count(l => l.Trim().Length > 0);
                var answer = $"{insurer} ({mutuality}) answers batch {reference} of {aPost.CommonInput.Origin.CareProvider}: {records} records received";
                // Only accepted batches get an answer: a deflated text/plain blob named HCPAFD
                // whose Id is the batch reference. A failure TAck is returned but not stored, so a
                // get never lists it.
                _messages.Add(new MsgResponse { Detail = SendRequestMapper.mapBlobToCinBlob(
                    new BlobBuilder().build(Encoding.UTF8.GetBytes(answer), "deflate", reference, "text/plain", "HCPAFD")) });
            }
            return new PostResponse { Return = tack };
        }

        /// <summary>At most Max pending messages of the asked names, and at most Max TAcks, when included.</summary>
        public GetResponse getRequest(Get aGet, WsAddressingHeader aHeader)
        {
            // A get only reads. Messages and TAcks stay, oldest first, until a confirm removes
            // them, so repeated gets return the same entries.
            var result = new Responses();
            var names = aGet.MsgQuery.MessageNames.toArray();
            if (aGet.MsgQuery.Include.booleanValue())
                foreach (var message in _messages.Where(m => names.Contains(m.Detail.MessageName)).Take(aGet.MsgQuery.Max.intValue()))
                    result.MsgResponses.add(message);
            if (aGet.TAckQuery.Include.booleanValue())
                foreach (var tack in _tacks.Take(aGet.TAckQuery.Max.intValue()))
                    result.TAckResponses.add(tack);
            return new GetResponse { Return = result };
        }

        /// <summary>Removes the messages whose hashes, and the TAcks whose contents, the confirm names.</summary>
        public void confirmRequest(Confirm aConfirm, WsAddressingHeader aHeader)
        {
            var hashes = aConfirm.MsgHashValues.toArray().OfType<byte[]>().ToList();
            var contents = aConfirm.TAckContents.toArray().OfType<byte[]>().ToList();
            // Message hashes are SHA-256 of the plain answer text, as BlobBuilder.build sets them.
            // Every match is removed, so two identical answers go together.
            _messages.RemoveAll(m => hashes.Any(h => h.SequenceEqual(m.Detail.HashValue)));
            _tacks.RemoveAll(t => contents.Any(c => c.SequenceEqual(t.TAck.Value)));
        }
    }
}
