// Replacement of the MyCareNet eAttest v2 service (be.ehealth.businessconnector.mycarenet.attestv2.session): checks a
// sent attest (amount paid, each care item's nomenclature code against data/tariffs.json, encounter date), stores it
// in memory under a new invoicing number and answers the legal fee per care item; cancels a stored attest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.messageservices.mycarenet.core.v1;
using be.fgov.ehealth.mycarenet.attest.protocol.v2;
using be.fgov.ehealth.mycarenet.commons.core.v3;
using be.fgov.ehealth.mycarenet.standin;
using be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.dt.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.id.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1;

namespace be.ehealth.businessconnector.mycarenet.attestv2.session
{
    public static class AttestSessionServiceFactory
    {
        private static readonly AttestService _service = new AttestService();
        public static AttestService getAttestService() => _service;
    }

    /// <summary>
    /// Unlike the connector's AttestService, which sends both calls to the MyCareNet eAttest
    /// service, this class answers them locally; stored attests and the invoicing counter live only
    /// in this one shared instance and are gone when the process ends.
    /// </summary>
    public class AttestService
    {
        /// <summary>The service's error codes (CDERRORMYCARENET).</summary>
        public const int UnknownCode = 171, FutureDate = 172, NegativeAmount = 173, UnknownInvoicingNumber = 180, AlreadyCancelled = 181;
        private const string Transactions = "/SendTransactionRequest/kmehrmessage/folder/transaction";

        /// <summary>The stored attests: invoicing number -> cancelled.</summary>
        private readonly Dictionary<string, bool> _attests = new Dictionary<string, bool>();
        private int _count;

        public SendAttestationResponse sendAttestation(SendAttestationRequest aRequest)
        {
            var request = Detail(aRequest.Detail);
            var response = NewResponse();
            foreach (XmlElement paid in request.SelectNodes(Transactions + "[cd='cga']/item[cd='patientpaid']/cost/decimal"))
                if (decimal.Parse(paid.InnerText, CultureInfo.InvariantCulture) < 0)
                    AddError(response, NegativeAmount, "The amount paid is negative", paid);
            var cgds = request.SelectNodes(Transactions + "[cd='cgd']").Cast<XmlElement>().ToList();
            var tariffs = new List<Tariff>();
            foreach (var cgd in cgds)
            {
                var code = (XmlElement)cgd.SelectSingleNode("item[cd='claim']/content/cd[@S='CD-NIHDI']");
                tariffs.Add(TariffTable.Find(code?.InnerText));
                if (tariffs.Last() == null)
                    AddError(response, UnknownCode, "Unknown nomenclature code", code ?? cgd);
                var date = (XmlElement)cgd.SelectSingleNode("item[cd='encounterdatetime']/content/date");
                if (date != null && DateTime.Parse(date.InnerText, CultureInfo.InvariantCulture) > DateTime.Today)
                    AddError(response, FutureDate, "The encounter date is in the future", date);
            }
            if (response.Acknowledge.Errors.isEmpty())
            {
                var number = DateTime.Now.ToString("yyyyMMdd") + "-" + (++_count).ToString("D6");
                _attests[number] = false;
                var folder = Answer(response, InvoicingNumberItem(number));
                for (var i = 0; i < cgds.Count; i++)
                {
                    var transaction = (TransactionType)StandInXml.Read(cgds[i], typeof(TransactionType));
                    var line = new TransactionType();
                    line.Ids.addAll(transaction.Ids);
                    line.Cds.addAll(transaction.Cds);
                    line.Items.add(Item(transaction, "claim"));
                    var fee = new ItemType { Cost = new CostType { Decimal = new java.math.BigDecimal(tariffs[i].Fee.ToString(CultureInfo.InvariantCulture)) } };
                    fee.Cds.add(new CDITEM { S = CDITEMschemes.CD_ITEM_MYCARENET, SV = "1.0", Value = "fee" });
                    line.Items.add(fee);
                    line.Items.add(Item(transaction, "encounterdatetime"));
                    folder.Transactions.add(line);
                }
            }
            return Pack(new SendAttestationResponse(), response);
        }

        public CancelAttestationResponse cancelAttestation(CancelAttestationRequest aRequest)
        {
            var request = Detail(aRequest.Detail);
            var response = NewResponse();
            var number = (XmlElement)request.SelectSingleNode(Transactions + "/item[cd='invoicingnumber']/content/text");
            if (number == null || !_attests.TryGetValue(number.InnerText, out var cancelled))
                AddError(response, UnknownInvoicingNumber, "Unknown invoicing number", number ?? request.DocumentElement);
            else if (cancelled)
                AddError(response, AlreadyCancelled, "The attest is already cancelled", number);
            else
            {
                _attests[number.InnerText] = true;
                var item = InvoicingNumberItem(number.InnerText);
                item.Lifecycle = new LifecycleType { Cd = new CDLIFECYCLE { S = "CD-LIFECYCLE", SV = "1.0", Value = CDLIFECYCLEvalues.CANCELLED } };
                Answer(response, item);
            }
            return Pack(new CancelAttestationResponse(), response);
        }

        private static XmlDocument Detail(BlobType aDetail)
        {
            var doc = new XmlDocument();
            doc.LoadXml(Encoding.UTF8.GetString(aDetail.Value));
            return doc;
        }

        private SendTransactionResponse NewResponse()
        {
            var now = new org.joda.time.DateTime();
            return new SendTransactionResponse
            {
                Response = new ResponseType { Id = new IDKMEHR { S = "ID-KMEHR", SV = "1.0", Value = "MYCARENET." + Guid.NewGuid().ToString("N") }, Date = now, Time = now },
                Acknowledge = new AcknowledgeType { Iscomplete = true }
            };
        }

        /// <summary>An acknowledge error: the code, a description and the XPath of the offending element in the request.</summary>
        private static void AddError(SendTransactionResponse aResponse, int aCode, string aDescription, XmlElement aElement)
        {
            var error = new ErrorMyCarenetType { Description = new TextType { L = "en", Value = aDescription }, Url = Url(aElement) };
            error.Cds.add(new CDERRORMYCARENET { S = "CD-ERRORMYCARENET", SV = "1.0", Value = aCode.ToString(CultureInfo.InvariantCulture) });
            aResponse.Acknowledge.Iscomplete = false;
            aResponse.Acknowledge.Errors.add(error);
        }

        private static string Url(XmlElement aElement) => aElement.ParentNode is XmlElement parent
            ? Url(parent) + "/" + aElement.Name + "[" + (parent.ChildNodes.OfType<XmlElement>().Where(c => c.Name == aElement.Name).ToList().IndexOf(aElement) + 1) + "]"
            : "/" + aElement.Name;

        /// <summary>Gives the response a kmehrmessage whose folder starts with a transaction holding the item.</summary>
        private static FolderType Answer(SendTransactionResponse aResponse, ItemType aFirstItem)
        {
            var first = new TransactionType();
            first.Ids.add(new IDKMEHR { S = "ID-KMEHR", SV = "1.0", Value = "1" });
            first.Items.add(aFirstItem);
            var folder = new FolderType();
            folder.Transactions.add(first);
            aResponse.Kmehrmessage = new Kmehrmessage();
            aResponse.Kmehrmessage.Folders.add(folder);
            return folder;
        }

        private static ItemType InvoicingNumberItem(string aNumber)
        {
            var content = new ContentType();
            content.Texts.add(new TextType { L = "en", Value = aNumber });
            var item = new ItemType();
            item.Cds.add(new CDITEM { S = CDITEMschemes.CD_ITEM_MYCARENET, SV = "1.0", Value = "invoicingnumber" });
            item.Contents.add(content);
            return item;
        }

        private static ItemType Item(TransactionType aTransaction, string aCd) =>
            aTransaction.Items.toArray().Cast<ItemType>().First(i => i.Cds.toArray().Cast<CDITEM>().Any(c => c.Value == aCd));

        /// <summary>The answer: the response in the detail blob, signed with a stand-in XAdES naming its digest.</summary>
        private static T Pack<T>(T aAnswer, SendTransactionResponse aResponse) where T : AttestationResponse
        {
            var detail = Encoding.UTF8.GetBytes(ConnectorXmlUtils.toString(aResponse));
            aAnswer.Id = "_" + Guid.NewGuid().ToString("N");
            aAnswer.Detail = new BlobType { Value = detail };
            // A real XAdES is an XML signature carrying a signature value and the signer's
            // certificate; these bytes hold only the base64 SHA-256 digest of the detail, so they
            // tie the answer to its detail but identify no signer.
            using (var sha = SHA256.Create())
                aAnswer.Xades = Encoding.UTF8.GetBytes("<XAdES><DigestMethod Algorithm=\"http://www.w3.org/2001/04/xmlenc#sha256\"/><DigestValue>"
                    + Convert.ToBase64String(sha.ComputeHash(detail)) + "</DigestValue></XAdES>");
            return aAnswer;
        }
    }
}
