// Stand-in for the connector's eAttest v2 business connector (be.ehealth.businessconnector.mycarenet.attestv2) and the
// MyCareNet types it builds on: the attest protocol messages, the MyCareNet commons (common input, routing, blob),
// the domain commons (InputReference, Ssin) and the encrypted business content. Encryption and signing are plain
// stand-ins: the detail blob holds the SendTransactionRequest / SendTransactionResponse as it is.
using System;
using System.Xml.Serialization;
using be.ehealth.business.mycarenetdomaincommons.domain;
using be.ehealth.businessconnector.mycarenet.attestv2.domain;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.messageservices.mycarenet.core.v1;
using be.fgov.ehealth.mycarenet.attest.protocol.v2;
using be.fgov.ehealth.mycarenet.commons.core.v3;
using be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.id.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1;

namespace be.ehealth.business.mycarenetdomaincommons.domain
{
    /// <summary>A new reference for one request, made from the time and a counter.</summary>
    public class InputReference
    {
        private static int _count;
        private readonly string _reference = DateTime.Now.ToString("yyyyMMddHHmmss") + (++_count).ToString("D4");
        public string getInputReference() => _reference;
    }

    public class Ssin
    {
        private readonly string _value;
        public Ssin(string aValue) { _value = aValue; }
        public string getValue() => _value;
    }
}

namespace be.cin.encrypted
{
    public class BusinessContent
    {
    }
}

namespace be.fgov.ehealth.mycarenet.commons.core.v3
{
    /// <summary>
    /// Only Request and InputReference are kept. The MyCareNet common input also carries an Origin
    /// naming the package and care provider, which this stub has no field for.
    /// </summary>
    public class CommonInputType
    {
        public RequestType Request { get; set; }
        public string InputReference { get; set; }
        public RequestType getRequest() => Request;
    }

    public class RequestType
    {
        public bool IsTest { get; set; }
        public void setIsTest(bool aIsTest) => IsTest = aIsTest;
    }

    public class RoutingType
    {
        public CareReceiverIdType CareReceiver { get; set; }
        [XmlElement(DataType = "date")] public org.joda.time.DateTime ReferenceDate { get; set; }
        public CareReceiverIdType getCareReceiver() => CareReceiver;
    }

    public class CareReceiverIdType
    {
        public string Ssin { get; set; }
        public string RegNrWithMut { get; set; }
        public string Mutuality { get; set; }
        public void setSsin(string aSsin) => Ssin = aSsin;
        public void setRegNrWithMut(string aRegNrWithMut) => RegNrWithMut = aRegNrWithMut;
        public void setMutuality(string aMutuality) => Mutuality = aMutuality;
    }

    public class BlobType
    {
        [XmlAttribute] public string ContentType { get; set; } = "text/xml";
        [XmlText] public byte[] Value { get; set; }
    }
}

namespace be.fgov.ehealth.mycarenet.attest.protocol.v2
{
    /// <summary>What a send and a cancel request have in common: id, common input, routing, the detail blob.</summary>
    public abstract class AttestationRequest
    {
        [XmlAttribute] public string Id { get; set; }
        public CommonInputType CommonInput { get; set; }
        public RoutingType Routing { get; set; }
        public BlobType Detail { get; set; }
        public string getId() => Id;
        public CommonInputType getCommonInput() => CommonInput;
        public RoutingType getRouting() => Routing;
        public void setRouting(RoutingType aRouting) => Routing = aRouting;
    }

    public class SendAttestationRequest : AttestationRequest { }
    public class CancelAttestationRequest : AttestationRequest { }

    /// <summary>What a send and a cancel answer have in common: id, the detail blob and the XAdES of the answer.</summary>
    public abstract class AttestationResponse
    {
        [XmlAttribute] public string Id { get; set; }
        public BlobType Detail { get; set; }
        public byte[] Xades { get; set; }
        public string getId() => Id;
    }

    public class SendAttestationResponse : AttestationResponse { }
    public class CancelAttestationResponse : AttestationResponse { }
}

namespace be.ehealth.businessconnector.mycarenet.attestv2.exception
{
    public class AttestBusinessConnectorException : java.lang.Exception
    {
    }
}

namespace be.ehealth.businessconnector.mycarenet.attestv2.domain
{
    public class SendAttestBuilderRequest
    {
        private readonly SendAttestationRequest _request;
        private readonly SendTransactionRequest _transaction;

        public SendAttestBuilderRequest(SendAttestationRequest aRequest, SendTransactionRequest aTransaction, be.cin.encrypted.BusinessContent aContent)
        {
            _request = aRequest;
            _transaction = aTransaction;
        }

        public SendAttestationRequest getSendAttestationRequest() => _request;
        public SendTransactionRequest getSendTransactionRequest() => _transaction;
    }

    public class CancelAttestBuilderRequest
    {
        private readonly CancelAttestationRequest _request;
        private readonly SendTransactionRequest _transaction;

        public CancelAttestBuilderRequest(CancelAttestationRequest aRequest, SendTransactionRequest aTransaction)
        {
            _request = aRequest;
            _transaction = aTransaction;
        }

        public CancelAttestationRequest getCancelAttestationRequest() => _request;
        public SendTransactionRequest getSendTransactionRequest() => _transaction;
    }

    /// <summary>An unpacked answer: the SendTransactionResponse of the detail and the answer's XAdES.</summary>
    public class SignedEncryptedBuilderResponse
    {
        private readonly SendTransactionResponse _response;
        private readonly byte[] _xades;

        public SignedEncryptedBuilderResponse(SendTransactionResponse aResponse, byte[] aXades)
        {
            _response = aResponse;
            _xades = aXades;
        }

        public SendTransactionResponse getSendTransactionResponse() => _response;
        public byte[] getXades() => _xades;
    }
}

namespace be.ehealth.businessconnector.mycarenet.attestv2.builders
{
    public static class RequestObjectBuilderFactory
    {
        public static RequestObjectBuilder getRequestObjectBuilder() => new RequestObjectBuilder();
    }

    /// <summary>Wraps a kmehrmessage in a SendTransactionRequest (author from the kmehr.attestv2.* properties) and that
    /// in an attest request with common input, routing to the care receiver and the detail blob.</summary>
    public class RequestObjectBuilder
    {
        public SendAttestBuilderRequest buildSendAttestationRequest(bool aIsTest, InputReference aReference, Ssin aSsin, org.joda.time.DateTime aDate, Kmehrmessage aMessage)
        {
            var transaction = Wrap(aReference, aDate, aMessage);
            return new SendAttestBuilderRequest(Fill(new SendAttestationRequest(), aIsTest, aReference, aSsin, aDate, transaction), transaction, null);
        }

        public CancelAttestBuilderRequest buildCancelAttestationRequest(bool aIsTest, InputReference aReference, Ssin aSsin, org.joda.time.DateTime aDate, Kmehrmessage aMessage)
        {
            var transaction = Wrap(aReference, aDate, aMessage);
            return new CancelAttestBuilderRequest(Fill(new CancelAttestationRequest(), aIsTest, aReference, aSsin, aDate, transaction), transaction);
        }

        private static SendTransactionRequest Wrap(InputReference aReference, org.joda.time.DateTime aDate, Kmehrmessage aMessage)
        {
            var config = ConfigFactory.getConfigValidator().getConfig();
            var author = new AuthorType();
            foreach (var name in config.getProperty("kmehr.attestv2.hcpartylist", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var prefix = "kmehr.attestv2." + name.Trim() + ".";
                var hcparty = new HcpartyType { Firstname = config.getProperty(prefix + "firstname"), Familyname = config.getProperty(prefix + "lastname") };
                hcparty.Ids.add(new IDHCPARTY { S = "ID-HCPARTY", SV = config.getProperty(prefix + "id.idhcparty.sv"), Value = config.getProperty(prefix + "id.idhcparty.value") });
                hcparty.Ids.add(new IDHCPARTY { S = "INSS", SV = config.getProperty(prefix + "id.inss.sv"), Value = config.getProperty(prefix + "id.inss.value") });
                hcparty.Cds.add(new CDHCPARTY { S = "CD-HCPARTY", SV = config.getProperty(prefix + "cd.cdhcparty.sv"), Value = config.getProperty(prefix + "cd.cdhcparty.value") });
                author.Hcparties.add(hcparty);
            }
            var id = new IDKMEHR { S = "ID-KMEHR", SV = "1.0", Value = config.getProperty("kmehr.attestv2.identifier.id.idhcparty.value") + "." + aReference.getInputReference() };
            return new SendTransactionRequest { Request = new be.fgov.ehealth.messageservices.mycarenet.core.v1.RequestType { Id = id, Author = author, Date = aDate, Time = aDate }, Kmehrmessage = aMessage };
        }

        private static T Fill<T>(T aRequest, bool aIsTest, InputReference aReference, Ssin aSsin, org.joda.time.DateTime aDate, SendTransactionRequest aTransaction)
            where T : AttestationRequest
        {
            aRequest.Id = "_" + aReference.getInputReference();
            aRequest.CommonInput = new CommonInputType { Request = new be.fgov.ehealth.mycarenet.commons.core.v3.RequestType { IsTest = aIsTest }, InputReference = aReference.getInputReference() };
            aRequest.Routing = new RoutingType { CareReceiver = new CareReceiverIdType { Ssin = aSsin.getValue() }, ReferenceDate = aDate };
            aRequest.Detail = new BlobType { Value = System.Text.Encoding.UTF8.GetBytes(ConnectorXmlUtils.toString(aTransaction)) };
            return aRequest;
        }
    }

    public static class ResponseObjectBuilderFactory
    {
        public static ResponseObjectBuilder getResponseObjectBuilder() => new ResponseObjectBuilder();
    }

    /// <summary>Unpacks an answer: reads the SendTransactionResponse from its detail and hands on its XAdES.</summary>
    public class ResponseObjectBuilder
    {
        public SignedEncryptedBuilderResponse handleSendResponseType(SendAttestationResponse aResponse, SendAttestBuilderRequest aRequest) => Unpack(aResponse);

        public SignedEncryptedBuilderResponse handleCancelResponseType(CancelAttestationResponse aResponse, CancelAttestationRequest aRequest) => Unpack(aResponse);

        private static SignedEncryptedBuilderResponse Unpack(AttestationResponse aResponse)
        {
            var helper = new MarshallerHelper(typeof(SendTransactionResponse), typeof(SendTransactionResponse));
            return new SignedEncryptedBuilderResponse((SendTransactionResponse)helper.toObject(aResponse.Detail.Value), aResponse.Xades);
        }
    }
}
