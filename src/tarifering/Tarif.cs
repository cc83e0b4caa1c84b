/*
 * Builds a tariff request in KMEHR form for one patient and their treatments, sends it to the
 * tarification service, and turns the reply into a list of priced services linked back to the
 * submitted treatments. GetTarif is the public entry point. It copies the current time, the
 * caregiver's identity and config values into fields. RequestETar then builds the request from
 * those fields and the patient object through the Create helpers, writes XML copies of the request
 * and response to a temp folder, and throws ExternalException on transport or acknowledged errors.
 * Otherwise it parses each returned transaction into one result entry, and MatchIdentifiers copies
 * the caller's pointers onto matching entries. Each call overwrites the shared fields, so calls on
 * one instance have to run one at a time.
 */
#region

using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using be.ehealth.businessconnector.tarification.builder;
using be.ehealth.businessconnector.tarification.session;
using be.ehealth.business.mycarenetcommons.mapper;
using be.ehealth.business.mycarenetdomaincommons.builders;
using be.ehealth.business.mycarenetdomaincommons.domain;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.idgenerator;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.messageservices.core.v1;
using be.fgov.ehealth.standards.kmehr.cd.v1;
using be.fgov.ehealth.standards.kmehr.id.v1;
using be.fgov.ehealth.standards.kmehr.schema.v1;
using EHealthConnector.Common;
using ikvm.extensions;
using org.w3c.dom;
using be.fgov.ehealth.mycarenet.commons.protocol.v2;
using Newtonsoft.Json;
using System.IO;
using JodaDateTime = org.joda.time.DateTime;
using TransactionType = be.fgov.ehealth.messageservices.core.v1.TransactionType;
using KmehrTransactionType = be.fgov.ehealth.standards.kmehr.schema.v1.TransactionType;

#endregion

namespace EHealthConnector.tarifering
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so COM clients reach it only through
    /// ITarif. They bind to the fixed Guid and ProgId, so changing either breaks existing
    /// registrations.
    /// </summary>
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.None),
     Guid("282D6DE4-2DAF-4F24-9FAC-307DAD4D77C4"),
     ProgId("be.obsanor.ehealth.etar")]
    public class Tarif : ITarif
    {
        /// <summary>
        /// One instant taken per GetTarif call. It is reused for the request date and time, the
        /// routing date, the default encounter date and _kmehrTime, so all of these agree.
        /// </summary>
        private JodaDateTime _dateTimeNow;
        private string _environment;
        /// <summary>
        /// Caller's input and the result being filled for the current call. Both are replaced at
        /// the start of every GetTarif.
        /// </summary>
        private IETarPatient _eTarPatient;
        private IETarReturn _eTarReturn;
        private string _firstname;
        /// <summary>
        /// Timestamp text from _dateTimeNow. It forms the second half of the request id (_nihii +
        /// "." + time) and is also sent as the common input reference.
        /// </summary>
        private string _kmehrTime;
        private string _lastname;
        /// <summary>
        /// Caregiver identifier from the session. It goes into the author ids and the request id,
        /// and it is part of every temp file name.
        /// </summary>
        private string _nihii;
        private string _niss;
        /// <summary>
        /// Read from the "main.kmehr.quality" property and sent unchanged as the author's
        /// CD-HCPARTY role value.
        /// </summary>
        private string _quality;


        /// <summary>
        /// The fields must be filled before RequestETar, because every Create helper reads them
        /// instead of taking parameters. MatchIdentifiers must run after it, because it needs the
        /// parsed result list. An exception from RequestETar propagates out, so no partial result
        /// is returned in that case.
        /// </summary>
        public IETarReturn GetTarif(IETarPatient aInETarPatient)
        {
            _eTarReturn = new ETarReturn();
            _eTarPatient = aInETarPatient;
            _dateTimeNow = new JodaDateTime();
            // Takes the text form of the same instant that is stored in _dateTimeNow, so the
            // request id and the request date describe one moment.
            _kmehrTime = _dateTimeNow.toString("YYYYMMddHHmmssSS");
            _nihii = SessionUtil.getNihii11();
            _lastname = SessionUtil.getLastname();
            _firstname = SessionUtil.getFirstname();
            _niss = SessionUtil.getNiss();
            _quality = ConfigFactory.getConfigValidator().getProperty("main.kmehr.quality");
            // Only the exact value "prd" matters later. It makes RequestETar clear the test flag
            // on the outgoing request.
            _environment = ConfigFactory.getConfigValidator().getProperty("environment");
            RequestETar();
            // Runs only when RequestETar returned normally, so the result list has already been
            // built from the response transactions.
            MatchIdentifiers();

            return _eTarReturn;
        }

        /// <summary>
        /// Marshals the request object to a DOM document and passes its root element on. The
        /// attribute can only be added at the DOM level, and the returned element, not the object,
        /// is what gets serialized and sent.
        /// </summary>
        private Element AddMessageProtocolSchemaVersion(RetrieveTransactionRequest aRetrieveTransactionRequest,
            string aMessageProtocoleSchemaVersion)
        {
            return
                AddMessageProtocolSchemaVersion(ConnectorXmlUtils.toDocument(aRetrieveTransactionRequest)
                    .getDocumentElement(), aMessageProtocoleSchemaVersion);
        }

        /// <summary>
        /// Sets the attribute directly on the given element and returns that same element, so the
        /// caller's DOM is modified in place.
        /// </summary>
        private Element AddMessageProtocolSchemaVersion(Element aRetrieveTransactionRequestNode,
            string aMessageProtocoleSchemaVersion)
        {
            aRetrieveTransactionRequestNode.setAttribute("messageProtocoleSchemaVersion",
                aMessageProtocoleSchemaVersion);
            return aRetrieveTransactionRequestNode;
        }

        /// <summary>
        /// Patterns are tried in order, and the first match wins. More specific paths must stay
        /// before their general parents. For example, 5 and 6 must come before 7, 5 to 9 before 10,
        /// 11 to 18 before 19, and everything before 20. Otherwise a deep error would be classed
        /// under its parent. Inserting or reordering entries shifts every later class value.
        /// </summary>
        private readonly string[] _sPatterns =
        {
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'request'.+local-name().*=.*'author'.*", // 1
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'request'.+local-name().*=.*'date'.*", // 2
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'request'.+local-name().*=.*'time'.*", // 3
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'request'.+local-name().*=.*'id'.*", // 4
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'patient'.+local-name().*=.*'insurancymembership'.+local-name().*=.*'id'.*", // 5
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'patient'.+local-name().*=.*'insurancymembership'.+local-name().*=.*'membership'.*", // 6
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'patient'.+local-name().*=.*'insurancymembership'.*", // 7
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'patient'.+local-name().*=.*'id'.*", // 8
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'patient'.+local-name().*=.*'sex'.*", // 9
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'patient'.*", // 10
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'author'.*", // 11
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'content'.+local-name().*=.*'date'.*", // 12
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'cd'.+S.*=.*'CD-NIHDI'.*", // 13
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'item'.+local-name().*=.*'cd'.+'justification'.*", // 14
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'item'.+local-name().*=.*'cd'.+'gmdmanager'.*", // 15
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'cd'.+S.*=.*'CD-NIHDI-RELATEDSERVICE'.*", // 16
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'cd'.+S.*=.*'CD-ISO-3950'.*", // 17
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.+local-name().*=.*'cd'.*", // 18
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.+local-name().*=.*'transaction'.*", // 19
            ".*local-name().*=.*'RetrieveTransactionRequest'.+local-name().*=.*'select'.*" // 20
        };

        /// <summary>
        /// Returns the 1-based position of the first matching pattern times 1000. For example, a
        /// URL that fails patterns 1 and 2 but matches 3 gives 1000, then 2000, then breaks at
        /// 3000. A URL that matches none gives 21000, and a null URL is treated as empty, which
        /// matches none of the patterns.
        /// </summary>
        private int LookupErrorClass(string aXpath)
        {
            var vOut = 1000;

            foreach (var vPattern in _sPatterns)
            {
                // The patterns use unescaped parentheses, so "local-name()" acts as an empty group
                // and the match depends on the element names and quotes, not on the literal
                // brackets.
                if (Regex.IsMatch(aXpath ?? "", vPattern))
                {
                    break;
                }
                vOut += 1000;
            }

            return vOut;
        }

        /// <summary>
        /// Links each returned service back to the submitted treatment by comparing the three
        /// codes. A LongPointer of 0 marks a returned entry that is still unclaimed. Each treatment
        /// claims at most the first unclaimed entry with equal codes, so duplicate treatments pair
        /// up with duplicate results in list order. Related and ISO 3950 codes that are null or
        /// empty on both sides compare equal. If either list is null, nothing is linked.
        /// </summary>
        private void MatchIdentifiers()
        {
            if ((_eTarReturn.ETarPrestatieLijst != null) && (_eTarPatient.ETarBehandelingsLijst != null))
            {
                foreach (ETarBehandeling vBehandeling in _eTarPatient.ETarBehandelingsLijst)
                {
                    foreach (ETarReturnPrestatie vReturnPrestatie in _eTarReturn.ETarPrestatieLijst)
                    {
                        // Nihdi uses plain string equality with no null folding, unlike the other
                        // two codes: two nulls still match, but null and empty do not.
                        if ((vBehandeling.Nihdi == vReturnPrestatie.Nihdi) &&
                            ((vBehandeling.NihdiRelated ?? "") == (vReturnPrestatie.NihdiRelated ?? "")) &&
                            ((vBehandeling.Iso3950 ?? "") == (vReturnPrestatie.Iso3950 ?? "")) && (vReturnPrestatie.LongPointer == 0))
                        {
                            // Setting a non-zero LongPointer marks the entry as claimed. A
                            // treatment whose own LongPointer is 0 leaves the entry open for a
                            // later treatment with the same codes.
                            vReturnPrestatie.LongPointer = vBehandeling.LongPointer;
                            vReturnPrestatie.PrestatieId = vBehandeling.PrestatieId;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the justification item. Its text comes from _eTarPatient.Reason, not from the
        /// argument, which supplies only the item's KMEHR id.
        /// </summary>
        private ItemType SetReason(string aNummer)
        {
            var vItemType = new ItemType();

            var vItemTypeId = new IDKMEHR();

            vItemTypeId.setS(IDKMEHRschemes.ID_KMEHR);
            vItemTypeId.setSV("1.0");

            vItemTypeId.setValue(aNummer);
            vItemType.getIds().add(vItemTypeId);

            var vItemTypeCd = new CDITEM();
            vItemTypeCd.setS(CDITEMschemes.CD_ITEM);
            vItemTypeCd.setSV("1.0");

            var vItemTypeContentType = new ContentType();

            vItemTypeCd.setValue(CDITEMvalues.JUSTIFICATION.value());

            var vCdContent = new CDCONTENT();
            vCdContent.setS(CDCONTENTschemes.CD_MYCARENET_JUSTIFICATION);
            vCdContent.setSV("1.0");
            vCdContent.setValue(_eTarPatient.Reason);

            vItemTypeContentType.getCds().add(vCdContent);

            vItemType.getCds().add(vItemTypeCd);
            vItemType.getContents().add(vItemTypeContentType);

            return vItemType;
        }

        /// <summary>
        /// Builds the encounter date item with the given number as its KMEHR id and the given
        /// instant as its content date.
        /// </summary>
        private ItemType SetEncounterDateTime(string aNummer, JodaDateTime aDatetime)
        {
            var vOut = new ItemType();

            var vIdKmehr = new IDKMEHR();
            vIdKmehr.setS(IDKMEHRschemes.ID_KMEHR);
            vIdKmehr.setSV("1.0");
            vIdKmehr.setValue(aNummer);

            vOut.getIds().add(vIdKmehr);

            var vItemTypeCd = new CDITEM();
            vItemTypeCd.setS(CDITEMschemes.CD_ITEM);
            vItemTypeCd.setSV("1.0");

            var vItemTypeContentType = new ContentType();

            vItemTypeCd.setValue(CDITEMvalues.ENCOUNTERDATETIME.value());
            vItemTypeContentType.setDate(aDatetime);

            vOut.getCds().add(vItemTypeCd);

            vOut.getContents().add(vItemTypeContentType);

            return vOut;
        }

        /// <summary>
        /// Builds the tariff transaction. Item ids run in order: 1 for the encounter date, then one
        /// per treatment starting at 2, then the reason if present. For example, three treatments
        /// get ids 2, 3 and 4, and the reason gets 5.
        /// </summary>
        private TransactionType CreateTransactionType()
        {
            var vOut = new TransactionType();

            var vTransactionCd = new CDTRANSACTION();
            vTransactionCd.setS(CDTRANSACTIONschemes.CD_TRANSACTION_MYCARENET);
            vTransactionCd.setSV("1.1");
            vTransactionCd.setValue(CDTRANSACTIONMYCARENETvalues.TARIFF.value());

            vOut.getCds().add(vTransactionCd);

            vOut.setAuthor(CreateAuthorType());

            // DateTime.MinValue stands for "not set". In that case the request moment is sent,
            // including its time of day. A given date is sent at midnight, and its time of day is
            // dropped.
            if (_eTarPatient.EncounterDateTime.Equals(DateTime.MinValue)) //GEEF HUIDIGE DATUM
            {
                vOut.getHeadingsAndItemsAndTexts().add(SetEncounterDateTime("1", _dateTimeNow));
            }
            else //DATUM DOOR PATIENT
            {
                var vTime = new JodaDateTime(_eTarPatient.EncounterDateTime.Year, _eTarPatient.EncounterDateTime.Month, _eTarPatient.EncounterDateTime.Day, 0, 0, 0);
                vOut.getHeadingsAndItemsAndTexts().add(SetEncounterDateTime("1", vTime));
            }

            int vCounter = 2;

            // The list is iterated with no null check, so a null ETarBehandelingsLijst throws
            // here, even though MatchIdentifiers allows for it.
            foreach (ETarBehandeling vBehandeling in _eTarPatient.ETarBehandelingsLijst)
            {
                var vHeading = new ItemType();

                var vIdKmehr = new IDKMEHR();
                vIdKmehr.setS(IDKMEHRschemes.ID_KMEHR);
                vIdKmehr.setSV("1.0");
                vIdKmehr.setValue(vCounter.toString());

                vCounter++;

                vHeading.getIds().add(vIdKmehr);

                var vItemTypeCd = new CDITEM();
                vItemTypeCd.setS(CDITEMschemes.CD_ITEM);
                vItemTypeCd.setSV("1.0");
                vItemTypeCd.setValue(CDITEMvalues.CLAIM.value());

                // Each code is added as its own content block only when it is non-empty. A
                // treatment with no codes still produces a claim item, just with no contents.
                if ((vBehandeling.Nihdi != null) && (!vBehandeling.Nihdi.isEmpty()))
                {
                    var vContent = new ContentType();

                    var vContentCd = new CDCONTENT();
                    vContentCd.setS(CDCONTENTschemes.CD_NIHDI);
                    vContentCd.setSV("1.0");
                    vContentCd.setValue(vBehandeling.Nihdi);

                    vContent.getCds().add(vContentCd);

                    vHeading.getContents().add(vContent);
                }

                if ((vBehandeling.NihdiRelated != null) && (!vBehandeling.NihdiRelated.isEmpty()))
                {
                    var vContent = new ContentType();

                    var vContentCd = new CDCONTENT();
                    vContentCd.setS(CDCONTENTschemes.CD_NIHDI_RELATEDSERVICE);
                    vContentCd.setSV("1.0");
                    vContentCd.setValue(vBehandeling.NihdiRelated);

                    vContent.getCds().add(vContentCd);

                    vHeading.getContents().add(vContent);
                }

                if ((vBehandeling.Iso3950 != null) && (!vBehandeling.Iso3950.isEmpty()))
                {
                    var vContent = new ContentType();

                    var vContentCd = new CDCONTENT();
                    vContentCd.setS(CDCONTENTschemes.CD_ISO_3950);
                    vContentCd.setSV("1.0");
                    vContentCd.setValue(vBehandeling.Iso3950);

                    vContent.getCds().add(vContentCd);

                    vHeading.getContents().add(vContent);
                }

                // The item code is added after the contents, but these are separate lists in the
                // item, so this order does not change the XML.
                vHeading.getCds().add(vItemTypeCd);

                vOut.getHeadingsAndItemsAndTexts().add(vHeading);
            }

            // Uses the counter value left after the loop. With no treatments, the reason gets id
            // 2.
            if ((_eTarPatient.Reason != null) && (!_eTarPatient.Reason.isEmpty()))
            {
                vOut.getHeadingsAndItemsAndTexts().add(SetReason(vCounter.toString()));
            }

            return vOut;
        }

        /// <summary>
        /// Identifies the patient by NISS when one is given. Otherwise it uses insurance number
        /// plus membership number, and only then adds sex. If neither set is complete, the patient
        /// element is left empty.
        /// </summary>
        private PatientType CreatePatientType()
        {
            var vOut = new PatientType();

            if ((_eTarPatient.NissPatient != null) && (!_eTarPatient.NissPatient.isEmpty()))
            {
                var vNissPatient = new IDPATIENT();
                vNissPatient.setS(IDPATIENTschemes.ID_PATIENT);
                vNissPatient.setSV("1.0");
                vNissPatient.setValue(_eTarPatient.NissPatient);

                vOut.getIds().add(vNissPatient);
            }
            else if ((_eTarPatient.NrVerzekering != null) && (!_eTarPatient.NrVerzekering.isEmpty()) &&
                     (_eTarPatient.MutualistischAansluitingsnummer != null) &&
                     (!_eTarPatient.MutualistischAansluitingsnummer.isEmpty()))
            {
                var vMembership = new MemberinsuranceType();
                vMembership.setMembership(_eTarPatient.MutualistischAansluitingsnummer);


                var vInsuranceId = new IDINSURANCE();
                vInsuranceId.setSV("1.1");
                vInsuranceId.setS(IDINSURANCEschemes.ID_INSURANCE);
                vInsuranceId.setValue(_eTarPatient.NrVerzekering);

                vMembership.setId(vInsuranceId);
                vOut.setInsurancymembership(vMembership);

                var voSex = new SexType();
                var vCdSex = new CDSEX();
                vCdSex.setS("CD-SEX");
                vCdSex.setSV("1.0");
                // Sex is converted through KmehrConversion. It is sent only on the insurance path,
                // never together with a NISS.
                vCdSex.setValue(KmehrConversion.getSexValue(_eTarPatient.Sex));

                voSex.setCd(vCdSex);
                vOut.setSex(voSex);
            }

            return vOut;
        }

        /// <summary>
        /// Builds a new author on every call. The request header and the transaction each get their
        /// own copy carrying the caregiver's name, NIHII11, NISS and role code.
        /// </summary>
        private AuthorType CreateAuthorType()
        {
            var vOut = new AuthorType();
            var vHcpartyType = new HcpartyType();
            vHcpartyType.setFamilyname(_lastname);
            vHcpartyType.setFirstname(_firstname);

            var vNihiiType = new IDHCPARTY();
            vNihiiType.setS(IDHCPARTYschemes.ID_HCPARTY);
            vNihiiType.setSV("1.0");
            vNihiiType.setValue(_nihii);

            vHcpartyType.getIds().add(vNihiiType);

            var vNissType = new IDHCPARTY();
            vNissType.setS(IDHCPARTYschemes.INSS);
            vNissType.setSV("1.0");
            vNissType.setValue(_niss);

            vHcpartyType.getIds().add(vNissType);

            var voRoleType = new CDHCPARTY();
            voRoleType.setS(CDHCPARTYschemes.CD_HCPARTY);
            voRoleType.setSV("1.3");


            voRoleType.setValue(_quality);

            vHcpartyType.getCds().add(voRoleType);

            vOut.getHcparties().add(vHcpartyType);

            return vOut;
        }

        /// <summary>
        /// The request id joins the NIHII11 and the call timestamp, for example
        /// "&lt;nihii&gt;.&lt;kmehrTime&gt;". Two calls by the same caregiver within one timestamp
        /// tick would produce the same id.
        /// </summary>
        private RequestType CreateRequestType()
        {
            var vOut = new RequestType();

            var voIdType = new IDKMEHR();
            voIdType.setS(IDKMEHRschemes.ID_KMEHR);
            voIdType.setSV("1.0");
            voIdType.setValue(_nihii + "." + _kmehrTime);

            vOut.setId(voIdType);

            vOut.setDate(_dateTimeNow);
            // Date and time both receive the full instant, and each field keeps only its own part
            // when marshalled.
            vOut.setTime(_dateTimeNow);

            vOut.setAuthor(CreateAuthorType());

            return vOut;
        }

        private SelectRetrieveTransactionType CreateSelectRetrieveTransactionType()
        {
            var vOut = new SelectRetrieveTransactionType();

            vOut.setPatient(CreatePatientType());
            vOut.setTransaction(CreateTransactionType());

            return vOut;
        }

        /// <summary>
        /// Same choice as CreatePatientType: NISS first, else membership and insurance number. Here
        /// the fallback does not check that those two are filled in.
        /// </summary>
        private Routing CreateRouting()
        {
            CareReceiverId careReceiver;

            if ((_eTarPatient.NissPatient != null) && (!_eTarPatient.NissPatient.isEmpty()))
            {
                careReceiver = new CareReceiverId(_eTarPatient.NissPatient);
            }
            else
            {
                careReceiver = new CareReceiverId(_eTarPatient.MutualistischAansluitingsnummer,
                    _eTarPatient.NrVerzekering);
            }

            return new Routing(careReceiver, _dateTimeNow);
        }

        private void RequestETar()
        {
            // Dumps go to a subfolder of the user temp path. File.WriteAllText does not create
            // folders, so this folder has to exist already or the writes below throw.
            var vWorkingDirectory = Path.GetTempPath() + @"ObsaNor/EHealth/";
            // Each name carries the NIHII11, the caller's PatientId and a
            // day-month-hour-minute-second stamp. Repeat calls for the same patient within one
            // second overwrite earlier dumps.
            var vTransactionRequestXmlFilePath = vWorkingDirectory + @"transactionRequest_" + _nihii + "_" +
                                                     _eTarPatient.PatientId + "_" + DateTime.Now.ToString("ddMMHHmmss") +
                                                     "." + "xml";
            var vSendRequestXmlFilePath = vWorkingDirectory + @"sendRequest_" + _nihii + "_" + _eTarPatient.PatientId +
                                          "_" + DateTime.Now.ToString("ddMMHHmmss") + "." + "xml";
            var vTransactionResponseXmlFilePath = vWorkingDirectory + @"transactionResponse_" + _nihii + "_" +
                                                      _eTarPatient.PatientId + "_" +
                                                      DateTime.Now.ToString("ddMMHHmmss") +
                                                      "." + "xml";
            var vSendResponseXmlFilePath = vWorkingDirectory + @"sendResponse_" + _nihii + "_" + _eTarPatient.PatientId +
                                           "_" + DateTime.Now.ToString("ddMMHHmmss") + "." + "xml";
            var vRequestErrorTxtFilePath = vWorkingDirectory + @"requestError_" + _nihii + "_" + _eTarPatient.PatientId + "_" +
                                           DateTime.Now.ToString("ddMMHHmmss") +
                                           "." + "txt";

            //tarif
            var vRetrieveTransactionRequest = new RetrieveTransactionRequest();

            vRetrieveTransactionRequest.setRequest(CreateRequestType());
            vRetrieveTransactionRequest.setSelect(CreateSelectRetrieveTransactionType());

            // The inner KMEHR request is serialized to bytes here. Only these bytes, wrapped by
            // the builder, reach the service. The object itself is not sent.
            var vRequestElement = AddMessageProtocolSchemaVersion(vRetrieveTransactionRequest, "1.16");

            var vTransactionRequestBytes = ConnectorXmlUtils.toByteArray(vRequestElement);

            var vBuilder = TarificationRequestBuilderFactory.getRequestObjectBuilder();
            var vRouting = CreateRouting();

            // A fresh message id from the "xsid" generator. The builder wraps the inner request
            // bytes with the routing and this id.
            var vId = IdGeneratorFactory.getIdGenerator("xsid").generateId();

            var vTarificationConsultationRequest = vBuilder.buildConsultationRequest(vRouting,
                vTransactionRequestBytes, vId);

            // Reuses the KMEHR timestamp as the input reference, so the outer message and the
            // inner request id share one time value.
            vTarificationConsultationRequest.getCommonInput().setInputReference(_kmehrTime);

            // The reference date is the encounter date, and today when that is unset (MinValue),
            // as in the encounter item.
            var vEncounterDate = _eTarPatient.EncounterDateTime.Equals(DateTime.MinValue) ? DateTime.Today : _eTarPatient.EncounterDateTime;
            // Built from year, month and day only, so the reference date is always midnight, even
            // when the encounter item above carries the current time.
            var aReferenceDate = new JodaDateTime(vEncounterDate.Year, vEncounterDate.Month, vEncounterDate.Day, 0, 0, 0, 0);
            vTarificationConsultationRequest.getRouting().setReferenceDate(aReferenceDate);

            if (_environment == "prd")
            {
                // Only "prd" clears the test flag. Other environments leave it as the builder set
                // it.
                vTarificationConsultationRequest.getCommonInput().getRequest().setIsTest(false);
            }

            // Both request XMLs are stored on the result and written to disk before the call, so
            // they are available even when the call fails.
            _eTarReturn.XmlTransactionRequest = ConnectorXmlUtils.toString(vRequestElement);
            _eTarReturn.XmlSendRequest = ConnectorXmlUtils.toString(vTarificationConsultationRequest);

            File.WriteAllText(vTransactionRequestXmlFilePath, _eTarReturn.XmlTransactionRequest);
            File.WriteAllText(vSendRequestXmlFilePath, _eTarReturn.XmlSendRequest);

            TarificationSessionService vTarificationSessionService =
                TarificationSessionServiceFactory.getTarificationSession();

            TarificationConsultationResponse vTarificationConsultationResponse;
            try
            {
                vTarificationConsultationResponse =
                    vTarificationSessionService.consultTarification(vTarificationConsultationRequest);
            }
            catch (javax.xml.ws.soap.SOAPFaultException aE)
            {
                // Only SOAP faults get an error dump file. Other exceptions surface with just
                // their message, under a separate error code.
                File.WriteAllText(vRequestErrorTxtFilePath, aE.ToString());
                throw new ExternalException(aE.ToString(), (int)ErrorCodes.ERROR_SOAP_ETAR);
            }
            catch (Exception e)
            {
                throw new ExternalException(e.Message, (int)ErrorCodes.ERROR_GENERAL_ETAR);
            }

            var vMarshallerHelper = new MarshallerHelper(typeof (TarificationConsultationResponse),
                typeof (TarificationConsultationResponse));

            // Kept in full as XML so that the caller can inspect the raw reply along with the
            // parsed values.
            _eTarReturn.XmlSendResponse = vMarshallerHelper.toString(vTarificationConsultationResponse);

            var vMappedBlob =
                SendRequestMapper.mapBlobTypeToBlob(vTarificationConsultationResponse.getReturn().getDetail());
            // The service reply carries the KMEHR response as a blob in its detail. The
            // "invoicing" blob builder unpacks and checks it before it is unmarshalled as a
            // RetrieveTransactionResponse.
            var vContentOfBlob = RequestBuilderFactory.getBlobBuilder("invoicing").checkAndRetrieveContent(vMappedBlob);
            var vTransactionMarshallerHelper =
                new MarshallerHelper(typeof (RetrieveTransactionResponse), typeof (RetrieveTransactionResponse));

            var vRetrieveTransactionResponse =
                (RetrieveTransactionResponse) vTransactionMarshallerHelper.toObject(vContentOfBlob);

            _eTarReturn.XmlTransactionResponse = vTransactionMarshallerHelper.toString(vRetrieveTransactionResponse);

            var vAcknowledgeType = vRetrieveTransactionResponse.getAcknowledge();
            var vResponseType = vRetrieveTransactionResponse.getResponse();

            // Read before the acknowledge is checked, so a response without an id throws a null
            // error here rather than the acknowledged error codes.
            _eTarReturn.KmehrVerzekeringId = vResponseType.getId().getValue();

            // Response dumps are written before the error check, so a rejected request still
            // leaves its response files behind.
            File.WriteAllText(vSendResponseXmlFilePath, _eTarReturn.XmlSendResponse);
            File.WriteAllText(vTransactionResponseXmlFilePath, _eTarReturn.XmlTransactionResponse);

            var vSb = new StringBuilder();
            var vCode = (int)ErrorCodes.ERROR_XML_ETAR;
            //zijn er soap fouten?

            if ((vAcknowledgeType != null) && (vAcknowledgeType.getErrors() != null))
            {
                var vErrors = vRetrieveTransactionResponse.getAcknowledge().getErrors();
                // Every numeric error code is shifted by the class of its error's XPath URL and
                // appended with no separator. For example, code "172" on a URL matching pattern 3
                // appends 3172.
                for (var vI = 0; vI < vErrors.size(); vI++)
                {
                    var vEm = (ErrorMyCarenetType) vErrors.get(vI);
                    var vErrorCds = vEm.getCds();
                    var vUrl = vEm.getUrl();
                    var vErrorClass = LookupErrorClass(vUrl);
                    for (var vJ = 0; vJ < vErrorCds.size(); vJ++)
                    {
                        var vCdErrorType = (CDERRORMYCARENET) vErrorCds.get(vJ);

                        try
                        {
                            // A non-numeric code switches the whole exception to the unknown-XML
                            // code, appends the raw text and skips the remaining codes of this
                            // error. Later errors are still processed.
                            var vErrorCode = int.Parse(vCdErrorType.getValue());
                            vErrorCode = vErrorCode + vErrorClass;
                            vSb.Append(vErrorCode);
                        }
                        catch
                        {
                            vCode = (int)ErrorCodes.ERROR_UNKNOWN_XML_ETAR;
                            vSb.Append(vCdErrorType.getValue());
                            break;
                        }
                    }
                }

                // The exception is thrown only when something was appended. An acknowledge with an
                // empty error list falls through to parsing.
                if (vSb.Length != 0)
                {
                    throw new ExternalException(vSb.toString(), vCode);
                }
            }

            //Return
            var vFolder = (FolderType) vRetrieveTransactionResponse.getKmehrmessage().getFolders().get(0);

            var vNumberOfPrestation = vFolder.getTransactions().size();
            // An array of nulls is converted to the interface type and then filled, so that every
            // index holds a fresh entry before any item writes to it.
            _eTarReturn.ETarPrestatieLijst = new ETarReturnPrestatie[vNumberOfPrestation].ToArray<IETarReturnPrestatie>();

            for (var vIndex = 0; vIndex < vNumberOfPrestation; vIndex++)
            {
                _eTarReturn.ETarPrestatieLijst[vIndex] = new ETarReturnPrestatie();
            }

            for (var vIndex = 0; vIndex < vFolder.getTransactions().size(); vIndex++)
            {
                var vTransaction = (KmehrTransactionType) vFolder.getTransactions().get(vIndex);

                for (var vJ = 0; vJ < vTransaction.getItem().size(); vJ++)
                {
                    var vItem = (ItemType) vTransaction.getItem().get(vJ);

                    // Only the first code of an item decides which branch handles it. Items with
                    // other values are ignored.
                    var vItemCd = (CDITEM)vItem.getCds().get(0);

                    if ("encounterdatetime"==vItemCd.getValue())
                    {
                        if ((vItem.getContents() != null) && (!vItem.getContents().isEmpty()))
                        {
                            var vItemO = vItem.getContents().get(0);
                            if (vItemO is ContentType)
                            {
                                var vContentType = (ContentType) vItemO;
                                if (vContentType.getDate() != null)
                                {
                                    // Takes the first ten characters of the date's text form and
                                    // parses them as the date, dropping any time and zone part.
                                    _eTarReturn.ETarPrestatieLijst[vIndex].Datum = Convert.ToDateTime(vContentType.getDate().toString().Substring(0, 10));

                                }
                            }
                        }
                    }
                    if ("financialcontract" == vItemCd.getValue())
                    {
                        if ((vItem.getContents() != null) && (!vItem.getContents().isEmpty()))
                        {
                            var vItemO = vItem.getContents().get(0);
                            if (vItemO is ContentType)
                            {
                                var vContentType = (ContentType)vItemO;
                                if (vContentType.getIds() != null)
                                {
                                    // Takes the value of the first id in the first content. The
                                    // ids list is checked only for null, not for being empty.
                                    _eTarReturn.ETarPrestatieLijst[vIndex].Financialcontract = ((IDKMEHR) vContentType.getIds().get(0)).getValue();
                                }
                            }
                        }
                    }

                    // A refusal zeroes all three amounts. Fee, reimbursement or patient fee items
                    // that come later in the same transaction overwrite those zeros, because items
                    // are handled in order.
                    if ("refusal" == vItemCd.getValue())
                    {
                        if ((vItem.getContents() != null) && (!vItem.getContents().isEmpty()))
                        {
                            for (var vC = 0; vC < vItem.getContents().size(); vC++)
                            {
                                var vItemO = vItem.getContents().get(vC);
                                if (vItemO is ContentType)
                                {
                                    var vContentType = (ContentType) vItemO;
                                    if ((vContentType.getCds() != null) && (!vContentType.getCds().isEmpty()))
                                    {
                                        // Only the first code of each content is checked. It is
                                        // stored as the refused NIHDI code or parsed as the
                                        // numeric refusal code, depending on its scheme.
                                        var vItemOcds = vContentType.getCds().get(0);
                                        if (vItemOcds is CDCONTENT)
                                        {
                                            var vCdContentType = (CDCONTENT) vItemOcds;
                                            var vCdContentTypeS = vCdContentType.getS();
                                            if (vCdContentTypeS == CDCONTENTschemes.CD_NIHDI)
                                            {
                                                _eTarReturn.ETarPrestatieLijst[vIndex].Refusalnihdi = vCdContentType.getValue();
                                            }

                                            if (vCdContentTypeS == CDCONTENTschemes.CD_MYCARENET_REFUSAL)
                                            {
                                                _eTarReturn.ETarPrestatieLijst[vIndex].Refusal =int.Parse(vCdContentType.getValue());
                                            }

                                        }
                                    }
                                    if (vContentType.getDate() != null)
                                    {
                                        _eTarReturn.ETarPrestatieLijst[vIndex].Refusaldatum = Convert.ToDateTime(vContentType.getDate().toString().Substring(0, 10));

                                    }
                                }
                            }
                        }
                        _eTarReturn.ETarPrestatieLijst[vIndex].Fee = 0;
                        _eTarReturn.ETarPrestatieLijst[vIndex].Patientfee = 0;
                        _eTarReturn.ETarPrestatieLijst[vIndex].Reimbursement = 0;
                    }

                    if ("fee" == vItemCd.getValue())
                    {
                        if(vItem.getCost()!=null)
                        {
                            // Cost decimals are narrowed to float, so amounts keep only about
                            // seven significant digits.
                            _eTarReturn.ETarPrestatieLijst[vIndex].Fee = vItem.getCost().getDecimal().floatValue();
                        }
                    }
                    if ("reimbursement" == vItemCd.getValue())
                    {
                        if (vItem.getCost() != null)
                        {
                            _eTarReturn.ETarPrestatieLijst[vIndex].Reimbursement = vItem.getCost().getDecimal().floatValue();
                        }
                    }
                    if ("patientfee" == vItemCd.getValue())
                    {
                        if (vItem.getCost() != null)
                        {
                            _eTarReturn.ETarPrestatieLijst[vIndex].Patientfee = vItem.getCost().getDecimal().floatValue();
                        }
                    }

                    if("justification" ==vItemCd.getValue())
                    {
                        if ((vItem.getContents() != null) && (!vItem.getContents().isEmpty()))
                        {
                            var vItemO = vItem.getContents().get(0);
                            if (vItemO is ContentType)
                            {
                                var vContentType = (ContentType) vItemO;
                                if ((vContentType.getCds() != null) && (!vContentType.getCds().isEmpty()))
                                {
                                    var vItemOcds = vContentType.getCds().get(0);
                                    if (vItemOcds is CDCONTENT)
                                    {
                                        var vCdContentType = (CDCONTENT) vItemOcds;
                                        _eTarReturn.ETarPrestatieLijst[vIndex].Justification= vCdContentType.getValue();
                                    }
                                }
                            }
                        }
                    }

                    // Reads every code of every content, so the returned NIHDI, related and ISO
                    // 3950 codes can later be compared by MatchIdentifiers. A later code with the
                    // same scheme overwrites an earlier one.
                    if ("claim" == vItemCd.getValue())
                    {
                        if ((vItem.getContents() != null) && (!vItem.getContents().isEmpty()))
                        {
                            for (var vC = 0; vC < vItem.getContents().size(); vC++)
                            {
                                var vItemO = vItem.getContents().get(vC);
                                if (vItemO is ContentType)
                                {
                                    var vContentType = (ContentType) vItemO;
                                    if ((vContentType.getCds() != null) && (!vContentType.getCds().isEmpty()))
                                    {
                                        for (var vI = 0; vI < vContentType.getCds().size(); vI++)
                                        {
                                            var vItemOcds = vContentType.getCds().get(vI);

                                            if (vItemOcds is CDCONTENT)
                                            {
                                                var vCdContentType = (CDCONTENT) vItemOcds;
                                                var vCdContentTypeS = vCdContentType.getS();
                                                if (vCdContentTypeS == CDCONTENTschemes.CD_NIHDI)
                                                {
                                                    _eTarReturn.ETarPrestatieLijst[vIndex].Nihdi = vCdContentType.getValue();
                                                }

                                                if (vCdContentTypeS == CDCONTENTschemes.CD_NIHDI_RELATEDSERVICE)
                                                {
                                                    _eTarReturn.ETarPrestatieLijst[vIndex].NihdiRelated =vCdContentType.getValue();
                                                }

                                                if (vCdContentTypeS == CDCONTENTschemes.CD_ISO_3950)
                                                {
                                                    _eTarReturn.ETarPrestatieLijst[vIndex].Iso3950 = vCdContentType.getValue();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
