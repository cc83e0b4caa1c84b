/*
 * Exposes, through COM, a client for a generic asynchronous messaging service: it posts one file,
 * fetches queued messages and technical acknowledgements (tAcks), and confirms them by hash.
 * SendBestanden builds a deflated, XAdES-signed request through CreatePostRequest and posts it.
 * ReceiveBestanden and CleanupMessages both build their query with CreateGetRequest. RemoveMessage
 * and CleanupMessages both send a Confirm holding message hashes and tAck contents. Every call
 * shares the static project name, which picks the service, the configuration key and the request
 * builders, and raw responses are also written as files under the temp path.
 */
using System;
using System.Runtime.InteropServices;
using be.cin.mycarenet.esb.common.v2;
using be.cin.types.v1;
using be.cin.nip.async.generic;
using be.ehealth.business.mycarenetdomaincommons.builders;
using be.ehealth.businessconnector.genericasync.builders;
using be.ehealth.businessconnector.genericasync.mappers;
using be.ehealth.businessconnector.genericasync.session;
using be.ehealth.technicalconnector.config;
using be.ehealth.technicalconnector.enumeration;
using be.ehealth.technicalconnector.handler.domain;
using be.ehealth.technicalconnector.idgenerator;
using be.ehealth.business.mycarenetcommons.builders.util;
using be.ehealth.technicalconnector.utils;

namespace EHealthConnector.invoicing
{
	/// <summary>
	/// The class gets a fixed GUID and no generated class interface, so COM callers reach it only
	/// through IEFact.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("0D36F291-37E4-424D-8EE8-29E92FAB7083")]
	public class EFact : IEFact
	{
		public string SendBestanden(IEFactInput aInEFactInput)
		{
			// For example, InputReference "123" becomes "D123". That one value serves as the blob
			// id, the common input reference, the addressing header reference and the log file
			// name.
			var inputReference = "D" + aInEFactInput.InputReference;
			var request = CreatePostRequest(aInEFactInput.Content920000, inputReference);
			var send = GenAsyncSessionServiceFactory.getGenAsyncService(_projectName);
			var header = be.ehealth.business.mycarenetdomaincommons.util.WsAddressingUtil.createHeader(aInEFactInput.MutualiteitGroep, "urn:be:cin:nip:async:generic:post:msg", inputReference);
			var postResponse = send.postRequest(request, header);
			var tAck = postResponse.getReturn();
			BuilderFactory.getResponseObjectBuilder().handlePostResponse(postResponse);
			EHealthConnector.Util.Logging.Log.LogToTempFile(ConnectorXmlUtils.toString(postResponse), inputReference + ".xml");
			// The result has the form reference:message:major:minor, for example
			// "D123:<message>:<major>:<minor>", built from the acknowledgement returned by the
			// post.
			return (inputReference + ":" + tAck.getResultMessage() + ":" + tAck.getResultMajor() + ":" + tAck.getResultMinor());
		}

		public IEFactReturn ReceiveBestanden()
		{
			IEFactReturn retValue = new EFactReturn();

			var get = GenAsyncSessionServiceFactory.getGenAsyncService(_projectName);

			System.Threading.Thread.Sleep(750);
			var getRequest = CreateGetRequest();
			var getHeader = new WsAddressingHeader(new java.net.URI("urn:be:cin:nip:async:generic:get:query"));
			getHeader.setMessageID(new java.net.URI(IdGeneratorFactory.getIdGenerator("uuid").generateId()));
			var getResponse = get.getRequest(getRequest, getHeader);
			// The format gives the fixed name "responses__0.xml", so each query overwrites the
			// previous dump; CleanupMessages writes the same file.
			System.IO.File.WriteAllText(String.Format("{0}{1}_{2}.{3}", System.IO.Path.GetTempPath(), "ObsaNor/EHealth/log/responses_", "0", "xml"), ConnectorXmlUtils.toString(getResponse));
				
			var returnedMessages = getResponse.getReturn().getMsgResponses();
			retValue.XmlAntwoord = ConnectorXmlUtils.toString(getResponse);
			// The array has one slot per returned message, at the same index. A slot stays null
			// when the blob content is null or empty, so callers must skip null entries.
			retValue.BestandLijst = new EFactBestand[returnedMessages.size()];

			for (int i = 0; i < returnedMessages.size(); i++)
			{
				MsgResponse mr = (MsgResponse) returnedMessages.get(i);
				be.ehealth.business.mycarenetdomaincommons.domain.Blob blob = be.ehealth.business.mycarenetcommons.mapper.SendRequestMapper.mapToBlob(mr.getDetail());
				var contentBytes = be.ehealth.business.mycarenetdomaincommons.builders.BlobBuilderFactory.getBlobBuilder(_projectName).checkAndRetrieveContent(blob);
				if (contentBytes != null)
				{
					if (contentBytes.Length > 0)
					{
						// The file name carries the message index and is overwritten by the next
						// call that returns a message at that index.
						var messageFilePath = String.Format("{0}{1}_{2}.{3}", System.IO.Path.GetTempPath(), "ObsaNor/EHealth/log/responseMsg_", i.ToString(), "txt");
						var messageContent = ConnectorIOUtils.toString(contentBytes, Charset.UTF_8);
						System.IO.File.WriteAllText(messageFilePath, messageContent);
						// This hash is what a caller later passes back in BestandHashLijst so that
						// RemoveMessage can confirm the message.
						var contentHash = mr.getDetail().getHashValue();
						retValue.BestandLijst[i] = new EFactBestand();
						retValue.BestandLijst[i].Bestand = messageContent;
						retValue.BestandLijst[i].Hash = contentHash;
					}
				}
			}

			var returnedTacks = getResponse.getReturn().getTAckResponses();
			retValue.ReferenceLijst = new EFactTack[returnedTacks.size()];

			for (int i = 0; i < returnedTacks.size(); i++)
			{
				TAckResponse tr = (TAckResponse) returnedTacks.get(i);

				// The raw tAck bytes become the Hash; RemoveMessage sends them back unchanged as
				// tAck contents.
				var contentBytes = tr.getTAck().getValue();
				if (contentBytes != null)
				{
					if (contentBytes.Length > 0)
					{
						var tAck = tr.getTAck();
						var appliesTo = tAck.getAppliesTo();
						// Takes the text after the last colon, for example "urn:x:D123" gives
						// "D123", matching the reference made by SendBestanden. With no colon,
						// LastIndexOf returns -1, so the whole string is kept.
						var commonInputRef = appliesTo.Substring(appliesTo.LastIndexOf(':') + 1);
						retValue.ReferenceLijst[i] = new EFactTack();
						retValue.ReferenceLijst[i].Reference = commonInputRef;
						retValue.ReferenceLijst[i].Hash = contentBytes;
						retValue.ReferenceLijst[i].Response = tAck.getReference() + ":" + tAck.getResultMessage() + ":" + tAck.getResultMajor() + ":" + tAck.getResultMinor();
					}
				}
			}

			return retValue;
		}

		/// <summary>
		/// Both arrays must be non-null; an empty array adds nothing, but the confirm is still
		/// sent.
		/// </summary>
		public void RemoveMessage(IEFactRemove aEFactRemove)
		{
			var hashList = new java.util.ArrayList();
			var ackList = new java.util.ArrayList();

			for (int i = 0; i < aEFactRemove.BestandHashLijst.Length; i++)
			{
				hashList.add(aEFactRemove.BestandHashLijst[i].Hash);
			}

			for (int i = 0; i < aEFactRemove.TackHashLijst.Length; i++)
			{
				ackList.add(aEFactRemove.TackHashLijst[i].Hash);
			}

			var header = be.ehealth.business.mycarenetdomaincommons.util.WsAddressingUtil.createHeader(null, "urn:be:cin:nip:async:generic:confirm:hash");
			var send = GenAsyncSessionServiceFactory.getGenAsyncService(_projectName);
			var confirmRequest = new Confirm();
			// The package info is read under the key "genericasync.invoicing" and turned into the
			// origin the confirm carries.
			var packageInfo = be.ehealth.business.mycarenetdomaincommons.util.McnConfigUtil.retrievePackageInfo("genericasync." + _projectName);
			var origin = CommonInputMapper.mapOrigin(RequestBuilderFactory.getCommonBuilder("genericasync").createOrigin(packageInfo));
			confirmRequest.setOrigin(origin);
			confirmRequest.getMsgHashValues().addAll(hashList);
			confirmRequest.getTAckContents().addAll(ackList);

			send.confirmRequest(confirmRequest, header);
		}

		/// <summary>
		/// Confirms everything currently queued through CleanupMessages and always returns an empty
		/// string.
		/// </summary>
		public string Testje()
		{
			this.CleanupMessages();
			return "";
		}

		public be.cin.nip.async.generic.Post CreatePostRequest(string aBestand, string aInputReference)
		{
			var packageInfo = be.ehealth.business.mycarenetdomaincommons.util.McnConfigUtil.retrievePackageInfo("genericasync." + _projectName);
			var requestBuilder = RequestBuilderFactory.getCommonBuilder("genericasync");
			var contentBytes = ConnectorIOUtils.toBytes(aBestand, Charset.UTF_8);
			bool test;
			// Only the value "prd" gives a production request; any other value, or a missing one,
			// marks the request as a test.
			if (ConfigFactory.getConfigValidator().getProperty("environment") == "prd")
			{
				test = false;
			}
			else
			{
				test = true;
			}

			// The content is packed as a deflated text/plain blob named HCPFAC, with the input
			// reference as its id. This builder is looked up under "genericasync" and not under
			// the project name.
			var bl = be.ehealth.business.mycarenetdomaincommons.builders.BlobBuilderFactory.getBlobBuilder("genericasync").build(contentBytes, "deflate", aInputReference, "text/plain", "HCPFAC");

			var input = CommonInputMapper.mapCommonInputType(requestBuilder.createCommonInput(packageInfo, test, aInputReference));

			var blob = be.ehealth.business.mycarenetcommons.mapper.SendRequestMapper.mapBlobToCinBlob(bl);

			// The XAdES signature is computed over the same blob and passed into the post request
			// beside it.
			var signedRequestBytes = BlobUtil.generateXades(be.ehealth.business.mycarenetcommons.mapper.SendRequestMapper.mapBlobToBlobType(bl), _projectName).getValue();

			return BuilderFactory.getRequestObjectBuilder(_projectName).buildPostRequest(input, blob, signedRequestBytes);
		}

		public be.cin.nip.async.generic.Get CreateGetRequest()
		{
			var packageInfo = be.ehealth.business.mycarenetdomaincommons.util.McnConfigUtil.retrievePackageInfo("genericasync." + _projectName);
			var origin = CommonInputMapper.mapOrigin(RequestBuilderFactory.getCommonBuilder("genericasync").createOrigin(packageInfo));
			// Asks for up to 100 messages, content included, limited to the three message names
			// added below.
			var msgQuery = new MsgQuery();
			msgQuery.setInclude(new java.lang.Boolean(true));
			msgQuery.setMax(new java.lang.Integer(100));
			msgQuery.getMessageNames().add("HCPFAC");
			msgQuery.getMessageNames().add("HCPAFD");
			msgQuery.getMessageNames().add("HCPVWR");
			// tAcks are queried separately, also with content included and capped at 100.
			var tAckQuery = new be.cin.nip.async.generic.Query();
			tAckQuery.setInclude(new java.lang.Boolean(true));
			tAckQuery.setMax(new java.lang.Integer(100));
			return BuilderFactory.getRequestObjectBuilder(_projectName).buildGetRequest(origin, msgQuery, tAckQuery);
		}

		/// <summary>
		/// Runs the same query as ReceiveBestanden and then confirms every returned message and
		/// tAck. Unlike ReceiveBestanden, it reads no content and keeps null or empty values as
		/// they come, so the messages are confirmed without ever being read.
		/// </summary>
		public void CleanupMessages()
		{
			var hashList = new java.util.ArrayList();
			var ackList = new java.util.ArrayList();

			var get = GenAsyncSessionServiceFactory.getGenAsyncService(_projectName);

			System.Threading.Thread.Sleep(750);
			var getRequest = CreateGetRequest();
			var getHeader = new WsAddressingHeader(new java.net.URI("urn:be:cin:nip:async:generic:get:query"));
			getHeader.setMessageID(new java.net.URI(IdGeneratorFactory.getIdGenerator("uuid").generateId()));
			var getResponse = get.getRequest(getRequest, getHeader);
			System.IO.File.WriteAllText(String.Format("{0}{1}_{2}.{3}", System.IO.Path.GetTempPath(), "ObsaNor/EHealth/log/responses_", "0", "xml"), ConnectorXmlUtils.toString(getResponse));

			var returnedMessages = getResponse.getReturn().getMsgResponses();

			for (int i = 0; i < returnedMessages.size(); i++)
			{
				var contentHash = ((MsgResponse) returnedMessages.get(i)).getDetail().getHashValue();
				hashList.add(contentHash);
			}

			var returnedTacks = getResponse.getReturn().getTAckResponses();

			for (int i = 0; i < returnedTacks.size(); i++)
			{
				var tAckContent = ((TAckResponse) returnedTacks.get(i)).getTAck().getValue();
				ackList.add(tAckContent);
			}

			var header = be.ehealth.business.mycarenetdomaincommons.util.WsAddressingUtil.createHeader(null, "urn:be:cin:nip:async:generic:confirm:hash");
			var send = GenAsyncSessionServiceFactory.getGenAsyncService(_projectName);
			var confirmRequest = new Confirm();
			var packageInfo = be.ehealth.business.mycarenetdomaincommons.util.McnConfigUtil.retrievePackageInfo("genericasync." + _projectName);
			var origin = CommonInputMapper.mapOrigin(RequestBuilderFactory.getCommonBuilder("genericasync").createOrigin(packageInfo));
			confirmRequest.setOrigin(origin);
			confirmRequest.getMsgHashValues().addAll(hashList);
			confirmRequest.getTAckContents().addAll(ackList);

			send.confirmRequest(confirmRequest, header);
		}

		/// <summary>
		/// Selects the service instance, the "genericasync.invoicing" configuration key and the
		/// request and blob builders used by every method.
		/// </summary>
		private static String _projectName = "invoicing";
	}
}
