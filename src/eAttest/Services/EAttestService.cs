/*
 * Sends and cancels electronic attestations through the eHealth attest connector and turns each
 * reply into a response object for COM callers. A request first becomes KMEHR XML through a Razor
 * template. That XML is unmarshalled, wrapped by the connector's request builder, and sent. The
 * reply is then unpacked into an invoicing number, rejections, service results and zipped Base64
 * copies of every message. SendMessage and CancelMessage store the requests and replies in
 * instance fields, which GetSendResponse, GetCancelResponse, AddRoutingInformation and
 * LogToTempFolder read afterwards, so each send or cancel must come before the reading step. Every
 * failure is turned into an error code on the response instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using be.ehealth.businessconnector.mycarenet.attestv2.domain;
using be.ehealth.businessconnector.mycarenet.attestv2.builders;
using be.ehealth.businessconnector.mycarenet.attestv2.exception;
using be.ehealth.businessconnector.mycarenet.attestv2.session;
using be.ehealth.business.mycarenetdomaincommons.domain;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.exception;
using be.ehealth.technicalconnector.session;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.messageservices.mycarenet.core.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.dt.v1;
using be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1;
using be.fgov.ehealth.mycarenet.attest.protocol.v2;
using be.fgov.ehealth.mycarenet.commons.core.v3;
using ICSharpCode.SharpZipLib.Zip;
using NLog;
using RazorEngine;
using RazorEngine.Configuration;
using RazorEngine.Templating;
using EHealthConnector.Common;
using EHealthConnector.Connector;
using EHealthConnector.eAttest.Models;
using EHealthConnector.eAttest.Resources;
using EHealthConnector.eAttest.ErrorMapper;
using EHealthConnector.eAttest.Services.Contracts;
using EHealthConnector.eAttest.TransferObjects;
using EHealthConnector.eAttest.TransferObjects.Contracts;
using EHealthConnector.Util.Logging;
using Newtonsoft.Json;
using org.joda.time;
using TransactionType = be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.TransactionType;

namespace EHealthConnector.eAttest.Services
{
    /// <summary>
    /// ClassInterfaceType.None means no class interface is generated, so COM clients reach the
    /// object only through IEAttestService; the ProgId allows creation by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("F8B63C82-FC65-43B1-8953-1F69EB12C6E2")]
    [ProgId("be.obsanor.ehealth.eattest")]
    public class EAttestService : IEAttestService
    {
        private NLog.Logger _logger = EHealthConnector.Common.LogManager.GetLogger();

        #region private fields
        /// <summary>
        /// The request and response fields below hold the last send's and the last cancel's state on
        /// the same instance; each send or cancel clears its own first. A send leaves its fields
        /// set during a later cancel. Calls on one instance must therefore not overlap.
        /// </summary>
        private be.ehealth.technicalconnector.config.Configuration _config;
        /// <summary>
        /// Helper that turns the reply into service results and maps acknowledgement errors to
        /// rejections.
        /// </summary>
        private EAttestServiceHelper _eAttestServiceHelper;
        /// <summary>
        /// Holds the two templates added in PreloadTemplates; RunCompile looks them up by the same
        /// keys.
        /// </summary>
        private IRazorEngineService _razorEngineService;
        /// <summary>
        /// Rejection definitions from an embedded JSON resource, used by GetRejectionList only for
        /// SEND.
        /// </summary>
        private List<EAttestRejectionDefinition> _sendRejectionDefinitions;
        private SendTransactionResponse _sendTransactionResponse;
        private SendAttestationResponse _sendAttestationResponse;
        private SendTransactionRequest _sendTransactionRequest;
        private SendAttestationRequest _sendAttestationRequest;
        private CancelAttestationResponse _cancelAttestationResponse;
        private CancelAttestationRequest _cancelAttestationRequest;
        /// <summary>
        /// The KMEHR transaction response unpacked from the cancel reply by GetCancelResponse;
        /// GetLifecycle, LogToTempFolder and the finally block of CancelEAttestRequest read it.
        /// </summary>
        private SendTransactionResponse _cancelTransactionResponse;
        private SendTransactionRequest _cancelTransactionRequest;
        /// <summary>
        /// Definitions from a separate JSON resource, used by GetRejectionList only for
        /// CANCELATION.
        /// </summary>
        private List<EAttestRejectionDefinition> _cancelRejectionDefinitions;
        #endregion

        #region public methods

        /// <summary>
        /// Never throws for the failures it catches: each one is stored as an ErrorCode and
        /// ErrorMessage on the returned response. The finally block still attaches the request
        /// copy, sets the response id and writes the temp files.
        /// </summary>
        public IEAttestSendResponse SendEAttestRequest(IEAttestSendRequest aEAttestRequest)
        {
            IEAttestSendResponse eAttestSendResponse = new EAttestSendResponse();
            // A send starts from no request or reply, so nothing of an earlier send is reported or
            // logged under this one.
            _sendAttestationRequest = null; _sendTransactionRequest = null; _sendAttestationResponse = null; _sendTransactionResponse = null;

            try
            {
                //Creating 
                var eAttestSendRequestModel = new EAttestSendRequestModel
                {
                    EAttestSendRequest = aEAttestRequest,
                    EHealthSession = EHealthSession.Instance,
                    Quality = _config.getProperty("main.kmehr.quality"),
                    Environment = _config.getProperty("environment"),
                };
                // The model supplies the request, the session, the configured quality and the
                // environment; the template renders them into KMEHR XML under the key added in
                // PreloadTemplates.
                var xml = _razorEngineService.RunCompile(RazorTemplates.EAttestSendrequest, typeof(EAttestSendRequestModel), eAttestSendRequestModel);

                var marshaller = new MarshallerHelper(typeof(Kmehrmessage), typeof(Kmehrmessage), true);
                // Turns the rendered text into the Kmehrmessage object that the request builder
                // expects; malformed XML throws here, before anything is sent.
                var kmehrMessageRequest = (Kmehrmessage)marshaller.toObject(xml);

                // An empty InputReference is passed on to the request builder.
                var reference = new InputReference();
                
                //send message to MyCareNet
                SendMessage(kmehrMessageRequest, reference, eAttestSendRequestModel.EAttestSendRequest.Patient);

                //Examine answer of MyCareNet
                eAttestSendResponse = GetSendResponse();

                // Having neither an invoicing number nor a rejection counts as a failure. The
                // throw lands in the last catch, which sets ErrorCode to ERROR_GENERAL_EATTEST,
                // while the message stays "ERROR_NO_INVOICINGNUMBER_EATTEST".
                if (String.IsNullOrWhiteSpace(eAttestSendResponse.InvoicingNumber) && eAttestSendResponse.RejectionsList.Length < 1)
                {
                    eAttestSendResponse.Exception.ErrorCode = ErrorCodes.ERROR_NO_INVOICINGNUMBER_EATTEST;
                    eAttestSendResponse.Exception.ErrorMessage = "ERROR_NO_INVOICINGNUMBER_EATTEST";
                    _logger.Error(eAttestSendResponse.Exception.ErrorMessage);
                    throw new Exception(eAttestSendResponse.Exception.ErrorMessage);
                }
            }
            catch (AttestBusinessConnectorException aAttestBusinessConnectorException)
            {
                eAttestSendResponse.Exception.ErrorCode = ErrorCodes.ERROR_ATTESTBUSINESSCONNECTOR_EATTEST;
                eAttestSendResponse.Exception.ErrorMessage = aAttestBusinessConnectorException.Message;
                _logger.LogException(LogLevel.Error, aAttestBusinessConnectorException.Message, aAttestBusinessConnectorException);
            }
            catch (TechnicalConnectorException aTechnicalConnectorException)
            {
                eAttestSendResponse.Exception.ErrorCode = ErrorCodes.ERROR_TECHNICALCONNECTOR_EATTEST;
                eAttestSendResponse.Exception.ErrorMessage = aTechnicalConnectorException.Message;
                _logger.LogException(LogLevel.Error, aTechnicalConnectorException.Message, aTechnicalConnectorException);
            }
            catch (java.lang.Exception aJavaException)
            {
                // Covers Java exceptions other than the two connector types above, which are
                // caught first because they come earlier.
                eAttestSendResponse.Exception.ErrorCode = ErrorCodes.ERROR_OTHER_JAVA_EATTEST;
                eAttestSendResponse.Exception.ErrorMessage = aJavaException.Message;
                _logger.LogException(LogLevel.Error, aJavaException.Message, aJavaException);
            }
            catch (Exception aException)
            {
                eAttestSendResponse.Exception.ErrorCode = ErrorCodes.ERROR_GENERAL_EATTEST;
                eAttestSendResponse.Exception.ErrorMessage = aException.Message;
                _logger.LogException(LogLevel.Error, aException.Message, aException);
            }
            finally
            {
                // Replaces the ResponseId set in GetSendResponse with the transaction response id,
                // or null when no transaction response was built.
                eAttestSendResponse.ResponseId = _sendTransactionResponse?.getResponse()?.getId()?.getValue();
                // RequestXml is empty only when GetSendResponse did not finish. The SOAP request
                // is then used; if nothing was built, GetXml gives "" and the result is a zip
                // holding an empty "Request_.xml" entry.
                if (string.IsNullOrEmpty(eAttestSendResponse.RequestXml))
                    eAttestSendResponse.RequestXml = ZipAndConvertToBase64(GetXml(_sendAttestationRequest), "Request_" + _sendAttestationRequest?.getId() + ".xml");

                // Passing null for the cancel argument makes LogToTempFolder write only the send
                // files.
                LogToTempFolder(null, eAttestSendResponse);
            }

            return eAttestSendResponse;
        }

        /// <summary>
        /// Needs SendMessage to have run first; it reads the send request and reply fields and sets
        /// _sendTransactionResponse as a side effect.
        /// </summary>
        private IEAttestSendResponse GetSendResponse()
        {
            // The request pair lets the builder match the reply to what was sent; the
            // BusinessContent is a new, empty object.
            var builderRequest = new SendAttestBuilderRequest(_sendAttestationRequest, _sendTransactionRequest, new be.cin.encrypted.BusinessContent());
            var builderResponse = ResponseObjectBuilderFactory.getResponseObjectBuilder()?.handleSendResponseType(_sendAttestationResponse, builderRequest);
            _sendTransactionResponse = builderResponse?.getSendTransactionResponse();
            // With no acknowledge, both lists stay empty and the invoicing number decides success
            // in the caller.
            var ack = _sendTransactionResponse?.getAcknowledge();
            IEAttestRejection[] eAttestRejections;
            IEAttestPrestatieResponse[] ePrestatieResponses;
            if (ack != null)
            {
                eAttestRejections = GetRejectionList(ack, EAttestTransactionType.SEND)?.ToArray() ?? new IEAttestRejection[0];
                ePrestatieResponses = GetPrestatieResponseList()?.ToArray() ?? new IEAttestPrestatieResponse[0];
            }
            else
            {
                eAttestRejections = new IEAttestRejection[0];
                ePrestatieResponses = new IEAttestPrestatieResponse[0];
            }

            IEAttestSendResponse response = new EAttestSendResponse
            {
                ResponseId = _sendTransactionRequest?.getRequest()?.getId()?.getValue() ?? _sendAttestationRequest.getId(),
                InvoicingNumber = GetOntvangstBewijs(_sendTransactionResponse) ?? _sendTransactionResponse?.getResponse()?.getId().getValue() ?? _sendAttestationResponse?.getId(),
                ResponseSoapXml = ZipAndConvertToBase64(GetXml(_sendAttestationResponse), "eattest_response_Soap_" + _sendTransactionRequest?.getRequest()?.getId()?.getValue() + ".xml"),
                ResponseXml = ZipAndConvertToBase64(GetXml(_sendTransactionResponse), "eattest_response_kmehr_" + _sendTransactionRequest?.getRequest()?.getId()?.getValue() + ".xml"),
                RejectionsList = eAttestRejections, 
                PrestatieResponseList = ePrestatieResponses,
                RequestSoapXml = ZipAndConvertToBase64(GetXml(_sendAttestationRequest), "eattest_request_Soap_" + _sendTransactionRequest?.getRequest()?.getId()?.getValue() + ".xml"),
                RequestXml = ZipAndConvertToBase64(GetXml(_sendTransactionRequest), "eattest_request_kmehr_" + _sendTransactionRequest?.getRequest()?.getId()?.getValue() + ".xml")
            };
            
            
            if (builderResponse != null)
            {
                // Set only when the builder returned a result.
                response.Xades = ZipAndConvertToBase64(GetXades(builderResponse), "Xades_" + _sendTransactionRequest?.getRequest()?.getId()?.getValue() + ".xml");
            }

            return response;
        }

        /// <summary>
        /// Depends on _sendTransactionResponse having been set by GetSendResponse.
        /// </summary>
        private List<IEAttestPrestatieResponse> GetPrestatieResponseList()
        {
            return _eAttestServiceHelper.GetPrestatieResponses(_sendTransactionResponse);
        }

        /// <summary>
        /// Given a request to send an e-attest, this method will send the message to MyCareNet
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="aInputReference"></param>
        /// <returns></returns>
        public void SendMessage(Kmehrmessage aMessage, InputReference aInputReference, IEAttestPatient aPatient)
        {
            // The SSIN comes from PatientInss as given; AddRoutingInformation handles an empty
            // value separately.
            var ssin = new Ssin(aPatient.PatientInss);
            var now = new org.joda.time.DateTime();

            var requestObjectBuilder = RequestObjectBuilderFactory.getRequestObjectBuilder();
            // Any value other than "prd" counts as test, including a missing property; for
            // example, "acc" gives true.
            var isTestEnvironment = _config.getProperty("environment") != "prd";

            var result = requestObjectBuilder.buildSendAttestationRequest(isTestEnvironment, aInputReference, ssin, now, aMessage);
            _sendTransactionRequest = result.getSendTransactionRequest();
            _sendAttestationRequest = result.getSendAttestationRequest();
            // The flag is also set directly on the common input request, in addition to passing it
            // to the builder.
            _sendAttestationRequest.getCommonInput().getRequest().setIsTest(isTestEnvironment);

            var service = AttestSessionServiceFactory.getAttestService();

            // Routing must be completed after the builder creates the request and before it is
            // sent. Because _sendAttestationRequest is set at this point, the send branch of
            // AddRoutingInformation runs.
            AddRoutingInformation(aPatient);

            // Stores the raw reply; unpacking is done later by GetSendResponse.
            _sendAttestationResponse = service.sendAttestation(_sendAttestationRequest);
        }

        /// <summary>
        /// Given a request to cancel an e-Attest, this method will send the message to MyCareNet
        /// </summary>
        /// <param name="aEAttestCancelRequest"></param>
        /// <returns></returns>
        public IEAttestCancelResponse CancelEAttestRequest(IEAttestCancelRequest aEAttestCancelRequest)
        {
            // Follows the same steps as SendEAttestRequest, using only the cancel fields, which
            // are cleared first.
            IEAttestCancelResponse eAttestCancelResponse = new EAttestCancelResponse();
            _cancelAttestationRequest = null; _cancelTransactionRequest = null; _cancelAttestationResponse = null; _cancelTransactionResponse = null;

            try
            {
                //Creating 
                var eAttestCancelRequestModel = new EAttestCancelRequestModel
                {
                    EAttestCancelRequest = aEAttestCancelRequest,
                    EHealthSession = EHealthSession.Instance,
                    Quality = _config.getProperty("main.kmehr.quality"),
                    Environment = _config.getProperty("environment"),
                };
                var xml = _razorEngineService.RunCompile(RazorTemplates.EAttestCancellationrequest, typeof(EAttestCancelRequestModel), eAttestCancelRequestModel);

                // Unlike the send path, the marshaller is built without the third argument.
                var marshaller = new MarshallerHelper(typeof(Kmehrmessage), typeof(Kmehrmessage));
                var kmehrMessageRequest = (Kmehrmessage)marshaller.toObject(xml);

                var reference = new InputReference();
                
                //send message to MyCareNet
                CancelMessage(kmehrMessageRequest, reference, eAttestCancelRequestModel.EAttestCancelRequest.Patient);
                
                //Examine answer of MyCareNet
                eAttestCancelResponse = GetCancelResponse(aEAttestCancelRequest);

                // As in the send path, this throw lands in the general catch, which sets ErrorCode
                // to ERROR_GENERAL_EATTEST.
                if (String.IsNullOrWhiteSpace(eAttestCancelResponse.InvoicingNumber) && eAttestCancelResponse.RejectionsList.Length < 1)
                {
                    eAttestCancelResponse.Exception.ErrorCode = ErrorCodes.ERROR_NO_INVOICINGNUMBER_EATTEST;
                    eAttestCancelResponse.Exception.ErrorMessage = "ERROR_NO_INVOICINGNUMBER_EATTEST";
                    _logger.Error(eAttestCancelResponse.Exception.ErrorMessage);
                    throw new Exception(eAttestCancelResponse.Exception.ErrorMessage);
                }
            }
            catch (AttestBusinessConnectorException aAttestBusinessConnectorException)
            {
                eAttestCancelResponse.Exception.ErrorCode = ErrorCodes.ERROR_ATTESTBUSINESSCONNECTOR_EATTEST;
                eAttestCancelResponse.Exception.ErrorMessage = aAttestBusinessConnectorException.Message;
                _logger.LogException(LogLevel.Error, aAttestBusinessConnectorException.Message, aAttestBusinessConnectorException);
            }
            catch (TechnicalConnectorException aTechnicalConnectorException)
            {
                eAttestCancelResponse.Exception.ErrorCode = ErrorCodes.ERROR_TECHNICALCONNECTOR_EATTEST;
                eAttestCancelResponse.Exception.ErrorMessage = aTechnicalConnectorException.Message;
                _logger.LogException(LogLevel.Error, aTechnicalConnectorException.Message, aTechnicalConnectorException);
            }
            catch (java.lang.Exception aJavaException)
            {
                eAttestCancelResponse.Exception.ErrorCode = ErrorCodes.ERROR_OTHER_JAVA_EATTEST;
                eAttestCancelResponse.Exception.ErrorMessage = aJavaException.Message;
                _logger.LogException(LogLevel.Error, aJavaException.Message, aJavaException);
            }
            catch (Exception aException)
            {
                eAttestCancelResponse.Exception.ErrorCode = ErrorCodes.ERROR_GENERAL_EATTEST;
                eAttestCancelResponse.Exception.ErrorMessage = aException.Message;
                _logger.LogException(LogLevel.Error, aException.Message, aException);
            }
            finally
            {
                if (string.IsNullOrEmpty(eAttestCancelResponse.RequestXml))
                    eAttestCancelResponse.RequestXml = ZipAndConvertToBase64(GetXml(_cancelAttestationRequest), "Request_" + _cancelTransactionResponse?.getResponse()?.getId()?.getValue() + ".xml");
                // Overrides the SOAP response id set in GetCancelResponse with the KMEHR response
                // id, or null.
                eAttestCancelResponse.ResponseId = _cancelTransactionResponse?.getResponse()?.getId()?.getValue();
                // Passing null for the send argument makes LogToTempFolder write only the cancel
                // files.
                LogToTempFolder(eAttestCancelResponse, null);
            }
            return eAttestCancelResponse;
        }

        /// <summary>
        /// Needs CancelMessage to have run first. It sets _cancelTransactionResponse, which
        /// GetLifecycle then reads while the response is built.
        /// </summary>
        private IEAttestCancelResponse GetCancelResponse(IEAttestCancelRequest aRequest)
        {
            // Unlike the send path, the builder receives the SOAP cancel request directly.
            var builderResponse = ResponseObjectBuilderFactory.getResponseObjectBuilder()?.handleCancelResponseType(_cancelAttestationResponse, _cancelAttestationRequest);
            _cancelTransactionResponse = builderResponse?.getSendTransactionResponse();
            var ack = _cancelTransactionResponse?.getAcknowledge();
            IEAttestRejection[] eAttestRejections;
            if (ack != null)
            {
                eAttestRejections = GetRejectionList(ack, EAttestTransactionType.CANCELATION)?.ToArray() ?? new IEAttestRejection[0]; 
            }
            else
            {
                eAttestRejections = new IEAttestRejection[0];
            }
            
            return new EAttestCancelResponse
            {
                ResponseId = _cancelAttestationResponse?.getId(),
                InvoicingNumber = GetOntvangstBewijs(_cancelTransactionResponse) ?? aRequest.Invoicingnumber ?? _cancelTransactionResponse?.getResponse()?.getId().getValue() ?? _cancelAttestationResponse?.getId(),
                ResponseSoapXml = ZipAndConvertToBase64(GetXml(_cancelAttestationResponse), "Response_Attestation" + _cancelAttestationResponse?.getId() + ".xml"),
                ResponseXml = ZipAndConvertToBase64(GetXml(_cancelTransactionResponse), "Response_" + _cancelTransactionResponse?.getResponse()?.getId().getValue() + ".xml"),
                RejectionsList = eAttestRejections, 
                Lifecycle = GetLifecycle(),
                RequestSoapXml = ZipAndConvertToBase64(GetXml(_cancelAttestationRequest), "Request_Attestation" + _cancelAttestationRequest?.getId() + ".xml"),
                RequestXml = ZipAndConvertToBase64(GetXml(_cancelTransactionRequest), "Request_Attestation" + _cancelTransactionRequest?.getRequest()?.getId()?.getValue() + ".xml")
                
            };
        }

        /// <summary>
        /// Given a request to cancel an e-attest, this method will send the message to MyCareNet
        /// </summary>
        /// <param name="aMessage"></param>
        /// <param name="aInputReference"></param>
        /// <returns></returns>
        private CancelAttestationResponse CancelMessage(Kmehrmessage aMessage, InputReference aInputReference, IEAttestPatient aPatient)
        {
            // Mirrors SendMessage but stores the cancel fields and skips AddRoutingInformation.
            var ssin = new Ssin(aPatient.PatientInss);
            var now = new org.joda.time.DateTime();

            var requestObjectBuilder = RequestObjectBuilderFactory.getRequestObjectBuilder();
            var isTestEnvironment = _config.getProperty("environment") != "prd";
            var result = requestObjectBuilder.buildCancelAttestationRequest(isTestEnvironment, aInputReference, ssin, now, aMessage);
            _cancelAttestationRequest = result.getCancelAttestationRequest();
            _cancelTransactionRequest = result.getSendTransactionRequest();
            _cancelAttestationRequest.getCommonInput().getRequest().setIsTest(isTestEnvironment);

            // Note from the wiki: For the operation Cancel you don't have to specify the Routing indecator.
            _cancelAttestationRequest.setRouting(null);

            var service = AttestSessionServiceFactory.getAttestService();
            _cancelAttestationResponse = service.cancelAttestation(_cancelAttestationRequest);

            // The result is also kept in _cancelAttestationResponse, which GetCancelResponse
            // reads; the caller ignores the return value.
            return _cancelAttestationResponse;
        }

        /// <summary>
        /// Reads the lifecycle code of the first item in the first transaction of the first folder.
        /// Any ?. step that yields null makes the result null.
        /// </summary>
        private string GetLifecycle()
        {
            var kmehrMessage = _cancelTransactionResponse?.getKmehrmessage();
            if (kmehrMessage == null)
                return null;

            return ((ItemType)((TransactionType)((FolderType)kmehrMessage.getFolders()?.get(0))?.getTransactions()?.get(0))?.getItem()?.get(0))?.getLifecycle()?.getCd()?.getValue()?.value();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Returns "" for a null source or a serialization failure, logging the failure, so callers
        /// can always zip the result.
        /// </summary>
        private string GetXml(object aSource)
        {
            try
            {
                if (aSource != null)
                {
                    return ConnectorXmlUtils.toString(aSource);
                }

            }
            catch (System.Exception e)
            {
                _logger.LogException(LogLevel.Error, e.Message, e);
            }

            return string.Empty;
        }

        /// <summary>
        /// Completes the care receiver in the held request. With an empty PatientInss, the patient
        /// is identified by insurer and membership number; otherwise by SSIN. The cancel branch
        /// runs only when no send request is held.
        /// </summary>
        private void AddRoutingInformation(IEAttestPatient aPatient)
        {
            if (_sendAttestationRequest != null)
            {
                if (string.IsNullOrEmpty(aPatient.PatientInss))
                {
                    var careReceiverIdType = _sendAttestationRequest.getRouting().getCareReceiver();
                    careReceiverIdType.setMutuality(aPatient.IdInsurance);
                    careReceiverIdType.setRegNrWithMut(aPatient.Membership);
                }
                else
                {
                    _sendAttestationRequest.getRouting().getCareReceiver().setSsin(aPatient.PatientInss);
                }
            }

            else if (_cancelAttestationRequest != null)
            {
                if (string.IsNullOrEmpty(aPatient.PatientInss))
                {
                    var careReceiverIdType = _cancelAttestationRequest.getRouting().getCareReceiver();
                    careReceiverIdType.setMutuality(aPatient.IdInsurance);
                    careReceiverIdType.setRegNrWithMut(aPatient.Membership);
                }
                else
                {
                    _cancelAttestationRequest.getRouting().getCareReceiver().setSsin(aPatient.PatientInss);
                }
            }
        }

        /// <summary>
        /// Reads the text of the first content of the first item in the first transaction of the
        /// first folder.
        /// </summary>
        private string GetOntvangstBewijs(SendTransactionResponse aTransactionResponse)
        {
            // Returns null when there is no transaction response, so the ?? fallbacks in the
            // callers are tried.
            if (aTransactionResponse == null)
                return null;
            
            var kmehr = aTransactionResponse.getKmehrmessage();
            if (kmehr == null)
                return null;

            return ((TextType)((ContentType)((ItemType)((TransactionType)((FolderType)kmehr.getFolders()?.get(0))?.getTransactions()?.get(0))?.getItem()?.get(0))?.getContents()?.get(0))?.getTexts()?.get(0))?.getValue();
        }

        /// <summary>
        /// Returns an empty list when the acknowledge has no errors.
        /// </summary>
        public List<IEAttestRejection> GetRejectionList(AcknowledgeType aCk, EAttestTransactionType aEAttestTransactionType)
        {
            var eAttestRejectionList = new List<IEAttestRejection>();

            if (!aCk.getErrors().isEmpty())
            {
                // The iterator itself is handed to GetRejections, so the loop ends only once that
                // helper has consumed the errors.
                var itErrors = aCk.getErrors().iterator();
                while (itErrors.hasNext())
                {
                    switch (aEAttestTransactionType)  // ErrorCodes are validated and translated per attest-type
                    {
                        case EAttestTransactionType.SEND:
                            // Each error batch is checked against the definitions for its type,
                            // together with the serialized KMEHR request.
                            eAttestRejectionList.AddRange(_eAttestServiceHelper.GetRejections(itErrors, _sendRejectionDefinitions, ConnectorXmlUtils.toString(_sendTransactionRequest)));
                            break;
                        case EAttestTransactionType.CANCELATION:
                            eAttestRejectionList.AddRange(_eAttestServiceHelper.GetRejections(itErrors, _cancelRejectionDefinitions, ConnectorXmlUtils.toString(_cancelTransactionRequest)));
                            break;
                        default:
                            // Reached only when there are errors and the type is neither SEND nor
                            // CANCELATION.
                            throw new ArgumentOutOfRangeException(nameof(aEAttestTransactionType), aEAttestTransactionType, null);
                    }
                }
            }
            return eAttestRejectionList;
        }

        /// <summary>
        /// Writes each stored message of the operation being logged to its own temp file. Only the
        /// side whose response argument is not null is written.
        /// </summary>
        private void LogToTempFolder(IEAttestCancelResponse aCancelResponse, IEAttestSendResponse aSendResponse)
        {
            string fileNameExtension;

            if (_sendAttestationRequest != null && aSendResponse != null)
            {
                // The name suffix falls back from invoicing number to response id to SOAP request
                // id; for example, invoicing number "123" gives
                // "eattest_soap_send_request_123.xml".
                fileNameExtension = aSendResponse.InvoicingNumber ?? aSendResponse.ResponseId ?? _sendAttestationRequest.getId();

                Log.LogToTempFile(ConnectorXmlUtils.toString(_sendAttestationRequest), "eattest_soap_send_request_" + fileNameExtension + ".xml");
                if (_sendAttestationResponse != null)
                    Log.LogToTempFile(ConnectorXmlUtils.toString(_sendAttestationResponse), "eattest_soap_send_response_" + fileNameExtension + ".xml");

                if (_sendTransactionRequest != null)
                    Log.LogToTempFile(ConnectorXmlUtils.toString(_sendTransactionRequest), "eattest_kmehr_send_request_" + fileNameExtension + ".xml");
                if (_sendTransactionResponse != null)
                    Log.LogToTempFile(ConnectorXmlUtils.toString(_sendTransactionResponse), "eattest_kmehr_send_response_" + fileNameExtension + ".xml");

                // The XAdES file is written even when Xades is null, as an empty file.
                if (_sendTransactionRequest != null)
                    Log.LogToTempFile(aSendResponse.Xades ?? string.Empty, "eattest_xades_send_response_" + fileNameExtension + ".xml");
            }

            // The early return ends the method when there is no cancel request or no cancel
            // response to log.
            if (_cancelAttestationRequest == null || aCancelResponse == null)
                return;
            fileNameExtension = aCancelResponse.InvoicingNumber ?? aCancelResponse.ResponseId ?? _cancelAttestationRequest.getId();

            Log.LogToTempFile(ConnectorXmlUtils.toString(_cancelAttestationRequest), "eattest_soap_cancel_request_" + fileNameExtension  + ".xml");
            if (_cancelAttestationResponse != null)
                Log.LogToTempFile(ConnectorXmlUtils.toString(_cancelAttestationResponse), "eattest_soap_cancel_response_" + fileNameExtension + ".xml");

            if (_cancelTransactionRequest != null)
                Log.LogToTempFile(ConnectorXmlUtils.toString(_cancelTransactionRequest), "eattest_kmehr_cancel_request_" + fileNameExtension + ".xml");

            if (_cancelTransactionResponse != null)
                Log.LogToTempFile(ConnectorXmlUtils.toString(_cancelTransactionResponse), "eattest_kmehr_cancel_response_" + fileNameExtension + ".xml");
        }

        /// <summary>
        /// Decodes the builder's XAdES bytes as UTF-8; returns null when there are none or reading
        /// fails.
        /// </summary>
        private string GetXades(SignedEncryptedBuilderResponse aBuilderResponse)
        {
            try
            {
                var xadesInByteArray = aBuilderResponse.getXades();
                if (xadesInByteArray != null)
                    return Encoding.UTF8.GetString(xadesInByteArray);
            }
            catch (System.Exception e)
            {
                _logger.LogException(LogLevel.Error, e.Message, e);
            }

            return null;
        }

        /// <summary>
        /// Must run before any RunCompile call, which finds these templates by key.
        /// </summary>
        private void PreloadTemplates()
        {
            _razorEngineService.AddTemplate(RazorTemplates.EAttestSendrequest, Encoding.UTF8.GetString(EAttestResources.eAttest_sendrequest));
            _razorEngineService.AddTemplate(RazorTemplates.EAttestCancellationrequest, Encoding.UTF8.GetString(EAttestResources.eAttest_cancellationrequest));
        }

        #endregion

        /// <summary>
        /// The Razor service must exist before PreloadTemplates. The configuration and both
        /// rejection lists are loaded once for each instance.
        /// </summary>
        public EAttestService()
        {
            var config = new TemplateServiceConfiguration();
            _razorEngineService = RazorEngineService.Create(config);
            _eAttestServiceHelper = new EAttestServiceHelper();
            _config = ConfigFactory.getConfigValidator(null).getConfig();
            PreloadTemplates();
            _sendRejectionDefinitions = JsonConvert.DeserializeObject<List<EAttestRejectionDefinition>>(Encoding.UTF8.GetString(EAttestResources.eattest_rejectionDefinitions));
            _cancelRejectionDefinitions = JsonConvert.DeserializeObject<List<EAttestRejectionDefinition>>(Encoding.UTF8.GetString(EAttestResources.eattest_cancellation_rejectionDefinitions));
        }

        /// <summary>
        /// Every message copy on a response is stored in this form: a single-entry zip, encoded as
        /// Base64.
        /// </summary>
        private string ZipAndConvertToBase64(string aSource, string aFileName)
        {
            return Convert.ToBase64String(Zip(aSource, aFileName));
        }

        /// <summary>
        /// Writes aSource as UTF-8 into one entry named aFileName.
        /// </summary>
        private byte[] Zip(string aSource, string aFileName)
        {
            var ms = new MemoryStream();
            using (var zipStream = new ZipOutputStream(ms))
            {
                // Even though we specify a filename in the zip file, this filename is not used by ehealth platform
                var zipEntry = new ZipEntry(aFileName);
                zipStream.PutNextEntry(zipEntry);
                byte[] b = Encoding.UTF8.GetBytes(aSource);
                zipStream.Write(b, 0, b.Length);
                zipStream.CloseEntry();
                // The using block's dispose finishes the zip archive but leaves ms open; ToArray
                // then returns the full buffer.
                zipStream.IsStreamOwner = false;
            }
            ms.Position = 0;
            return ms.ToArray();
        }
    }
}
