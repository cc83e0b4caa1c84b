/*
 * Converts MyCarenet eAttest results into application objects. GetRejections reads one error,
 * finds the node its XPath points to in the request XML, and walks up from that node to the
 * enclosing transaction to get the transaction index and whether it is a cgd transaction. It then
 * takes its code from the most specific matching rejection definition. GetPrestatieResponses walks
 * the folders, transactions and items of a KMEHR response and builds one response per transaction
 * from coded items. Calls share no state except the logger.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using EHealthConnector.eAttest.Models;
using EHealthConnector.eAttest.TransferObjects;
using EHealthConnector.eAttest.TransferObjects.Contracts;
using NLog;

namespace EHealthConnector.eAttest.ErrorMapper
{
	public class EAttestServiceHelper
	{
		private readonly Logger _logger = Common.LogManager.GetLogger();

		/// <summary>
		/// Returns a list that holds exactly one rejection, built from a single error. Its Code
		/// stays 0 unless a definition matches.
		/// </summary>
		public List <EAttestRejection> GetRejections(java.util.Iterator aIt, List <EAttestRejectionDefinition> aRejectionDefinitions, string aRequestXml)
		{
			List <EAttestRejection> listEAttestRejections = new List <EAttestRejection>(); 
			
			// Only the first element of the iterator is read, so the iterator must hold at least
			// one error or next() fails.
			be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ErrorMyCarenetType error = (be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ErrorMyCarenetType) aIt.next();
			// The first cd of the error is taken as the cause; its value must be an integer for
			// the int.Parse below.
			be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDERRORMYCARENET cause = (be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDERRORMYCARENET) error.getCds().get(0);
			
			// With DTDs prohibited and no resolver, a DOCTYPE in the request makes parsing throw,
			// and no external resource is loaded.
			XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			// The request is read as UTF-8, so accented names reach the error XPath unchanged.
			XPathDocument xpathDoc = new XPathDocument(XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(aRequestXml)), readerSettings));
			XPathNavigator docNav = xpathDoc.CreateNavigator();
			// This is null when the error URL selects no node in the request. FindTransactionIndex
			// then returns 0, and the type falls back to GENERAL.
			XPathNavigator errorNav = docNav.SelectSingleNode(error.getUrl());
			
			EAttestRejection eAttestRejection = new EAttestRejection
			{
				Code        = 0,
				CeCode      = int.Parse(cause.getValue()),
				Description = error.getDescription()?.getValue(),
				TransactionIndex = FindTransactionIndex(errorNav),
				TransactionType  = errorNav == null || FindCgd(errorNav) == null ? TransactionType.GENERAL : TransactionType.CGD
			};

			// The definition search receives the URL and the raw cause value, not the parsed
			// CeCode, and re-parses the value itself.
			EAttestRejectionDefinition matchingDefinition = GetMatchingDefinition(error.getUrl(), cause.getValue(), aRejectionDefinitions, docNav);
			if (matchingDefinition != null)
			{
				eAttestRejection.Code = matchingDefinition.BrasarenCode;
			}
			
			listEAttestRejections.Add(eAttestRejection);

			return listEAttestRejections;
		}
		
		/// <summary>
		/// Candidates must have a non-empty XPath and the same CE code, with an empty code counting
		/// as 0. Longer XPaths are tried first, as the more specific patterns; ties are broken by
		/// descending string order. The first candidate that passes either test wins.
		/// </summary>
		private EAttestRejectionDefinition GetMatchingDefinition(string aErrorXpath, string aCeCode, List <EAttestRejectionDefinition> aRejectionDefinitions, XPathNavigator aDocumentNavigator)
		{
			if (aDocumentNavigator == null)
				return null;
			
			XPathNavigator errorNavigator = aDocumentNavigator.SelectSingleNode(aErrorXpath);
			
			foreach (var rejectionDefinition in from x in aRejectionDefinitions where !string.IsNullOrEmpty(x.XPath) && (x.Ce == int.Parse(string.IsNullOrEmpty(aCeCode) ? "0" : aCeCode)) orderby x.XPath.Length descending, x.XPath descending select x)
			{
				// This check sits inside the loop, so the warning is logged only when at least one
				// candidate exists. Without candidates the method returns null silently.
				if (errorNavigator == null)
				{
					_logger.Warn("VI is referencing a node that cannot be found: " + aErrorXpath);
					return null;
				}
				
				// This first test applies both the definition pattern and the error XPath to the
				// document's root node.
				if (aDocumentNavigator.Matches(rejectionDefinition.XPath) && aDocumentNavigator.Matches(aErrorXpath))
				{
					_logger.Warn($"xpath will be evaluated against the full document: {aErrorXpath}, {rejectionDefinition.BrasarenCode}");
					return rejectionDefinition;
				}

				// This second test applies both patterns to the node the error points to.
				if (errorNavigator.Matches(rejectionDefinition.XPath) && errorNavigator.Matches(aErrorXpath))
				{
					_logger.Warn($"xpath will be evaluated against the error node: {aErrorXpath}, {rejectionDefinition.BrasarenCode}");
					return rejectionDefinition;
				}
			}

			return null;
		}

		/// <summary>
		/// A null response or a null kmehrmessage yields an empty list, not null.
		/// </summary>
		public List <IEAttestPrestatieResponse> GetPrestatieResponses(be.fgov.ehealth.messageservices.mycarenet.core.v1.SendTransactionResponse aSendTransactionResponse)
		{
			List <IEAttestPrestatieResponse> listPrestatieResponses = new List <IEAttestPrestatieResponse>();

			if (aSendTransactionResponse == null)
				return listPrestatieResponses;

			be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.Kmehrmessage kmehrMessage = aSendTransactionResponse.getKmehrmessage();

			if (kmehrMessage == null)
				return listPrestatieResponses;

			foreach (be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.FolderType folderType in kmehrMessage.getFolders().toArray().Cast <be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.FolderType>())
			{
				foreach (be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.TransactionType transactionType in folderType.getTransactions().toArray().Cast <be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.TransactionType>())
				{
					// Each transaction gets a fresh response object. An item matched several times
					// overwrites earlier values, so the last matching item wins.
					bool isReimbursement = false;
					var  prestatieResponse = new EAttestPrestatieResponse();

					foreach (be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ItemType itemType in transactionType.getItem().toArray().Cast <be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ItemType>())
					{
						// An item coded invoicingnumber only flags the transaction and skips the
						// other checks for that item. A null cd list makes the comparison false
						// instead of throwing.
						if (itemType.getCds()?.toArray()?.Cast <be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEM>().Any(aX => aX.getValue().Equals("invoicingnumber") && (aX.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEMschemes.CD_ITEM_MYCARENET)) == true)
						{
							isReimbursement = true;
						}
						else
						{
							if (itemType.getCds()?.toArray()?.Cast <be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEM>().Any(aX => aX.getValue().Equals("claim") && (aX.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEMschemes.CD_ITEM)) == true)
							{
								prestatieResponse.Claim = GetClaim(itemType);
							}

							if (itemType.getCds()?.toArray()?.Cast <be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEM>().Any(aX => aX.getValue().Equals("fee") && (aX.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEMschemes.CD_ITEM_MYCARENET)) == true)
							{
								// The decimal cost is narrowed to float, so very precise amounts
								// may round.
								prestatieResponse.LegalGrantFee = itemType.getCost().getDecimal().floatValue();
							}

							if (itemType.getCds()?.toArray()?.Cast <be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEM>().Any(aX => aX.getValue().Equals("encounterdatetime") && (aX.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDITEMschemes.CD_ITEM)) == true)
							{
								// Only the first content of the item is read for the date.
								var kmehrDateTime = ((be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ContentType) itemType.getContents().get(0)).getDate();

								// The result keeps second precision and DateTimeKind.Unspecified;
								// any time zone of the KMEHR date is not applied.
								prestatieResponse.Datum = new System.DateTime(
								                                              kmehrDateTime.getYear(),
								                                              kmehrDateTime.monthOfYear().get(),
								                                              kmehrDateTime.getDayOfMonth(),
								                                              kmehrDateTime.getHourOfDay(),
								                                              kmehrDateTime.getMinuteOfHour(),
								                                              kmehrDateTime.getSecondOfMinute());
							}
						}
					}

					// Transactions carrying an invoicingnumber item are left out entirely.
					if (!isReimbursement)
						listPrestatieResponses.Add(prestatieResponse);
				}
			}

			return listPrestatieResponses;
		}

		/// <summary>
		/// Each CDCONTENT is matched on its scheme, and LOCAL codes also on their SL. When a scheme
		/// repeats, the later value overwrites the earlier one.
		/// </summary>
		private EAttestClaim GetClaim(be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ItemType aItem)
		{
			if (aItem == null)
				return null;

			var eAttestClaim = new EAttestClaim();

			foreach (be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ContentType contentType in aItem.getContents().toArray().Cast <be.fgov.ehealth.standards.kmehr.mycarenet.schema.v1.ContentType>())
			{
				foreach (be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENT c in contentType.getCds().toArray().Where(aX => aX is be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENT).Cast <be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENT>())
				{
					if (c.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENTschemes.CD_NIHDI)
					{
						eAttestClaim.Nihdi = c.getValue();
					}
					else if (c.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENTschemes.CD_NIHDI_RELATEDSERVICE)
					{
						eAttestClaim.NihdiRelated = c.getValue();
					}
					else if (c.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENTschemes.LOCAL && c.getSL() == "NIHDI-CLAIM-NORM")
					{
						// A non-numeric claim norm or exemption is skipped, so the property keeps
						// its default.
						if (int.TryParse(c.getValue(), out int claimNorm))
						{
							eAttestClaim.NihdiClaimNorm = claimNorm;
						}
					}
					else if (c.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENTschemes.LOCAL && c.getSL() == "NIHDI-CLAIM-EXEMPTION")
					{
						if (int.TryParse(c.getValue(), out int claimExemption))
						{
							eAttestClaim.NihdiClaimExemption = claimExemption;
						}
					}
					else if (c.getS() == be.fgov.ehealth.standards.kmehr.mycarenet.cd.v1.CDCONTENTschemes.CD_ISO_3950)
					{
						eAttestClaim.Iso3950 = c.getValue();
					}
				}
			}
			
			return eAttestClaim;
		}

		/// <summary>
		/// Climbs from the error node to the nearest
		/// SendTransactionRequest/kmehrmessage/folder/transaction node. It returns 0 when no such
		/// node is found.
		/// </summary>
		private int FindTransactionIndex(XPathNavigator aXPathNavigator)
		{
			if (aXPathNavigator == null)
				return 0;
			
			var currentNavigator = aXPathNavigator.Clone();

			while (currentNavigator != null)
			{
				if (IsTransaction(currentNavigator))
					break;

				var nextNavigator = currentNavigator.Clone();

				// Moving up from the root fails, which sets the navigator to null and ends the
				// loop with no transaction found.
				if (nextNavigator.MoveToParent())
				{
					currentNavigator = nextNavigator;

					if (IsTransaction(nextNavigator))
						break;
				}
				else
					currentNavigator = null;
			}

			if (currentNavigator != null)
			{
				// The transaction is copied into its own document. That makes it the document
				// element, so the absolute path below starts from it.
				var xmlSerialized = new XPathDocument(new MemoryStream(Encoding.UTF8.GetBytes(currentNavigator.OuterXml)));
				var document      = xmlSerialized.CreateNavigator();
				var expression    = document.Compile("/*[local-name() = 'transaction']/*[local-name() = 'id'][@S='ID-KMEHR']");
				var result        = (XPathNodeIterator) document.Evaluate(expression);

				if (result != null)
				{
					if (result.Count > 0)
					{
						result.MoveNext();
						// Example: an ID-KMEHR id of 3 gives index 1. An id of 2 also gives 0, the
						// same value as when no transaction is found. Non-integer text makes
						// ValueAsInt throw.
						return result.Current.ValueAsInt - 2;
					}
				}
			}
			
			return 0;
		}

		/// <summary>
		/// Uses the same upward walk as FindTransactionIndex. It returns the cgd transaction node
		/// or null.
		/// </summary>
		private XPathNavigator FindCgd(XPathNavigator aXPathNavigator)
		{
			if (aXPathNavigator == null)
				return null;
			
			var currentNavigator = aXPathNavigator.Clone();


			while (currentNavigator != null)
			{
				if (IsCgd(currentNavigator))
					break;

				var nextNavigator = currentNavigator.Clone();
				if (nextNavigator.MoveToParent())
				{
					currentNavigator = nextNavigator;

					if (IsCgd(nextNavigator))
						break;
				}
				else
					currentNavigator = null;
			}

			return currentNavigator;
		}

		private bool IsTransaction(XPathNavigator aXPathNavigator)
		{
			if (aXPathNavigator == null)
				return false;
				
			// local-name() tests ignore namespaces. A transaction matches only at exactly this
			// depth below the root.
			return aXPathNavigator.Matches(@"/*[local-name() = 'SendTransactionRequest']
                                                 /*[local-name() = 'kmehrmessage']
                                                 /*[local-name() = 'folder']
                                                 /*[local-name() = 'transaction']");
		}

		private bool IsCgd(XPathNavigator aXPathNavigator)
		{
			if (aXPathNavigator == null)
				return false;
				
			// A match also requires a direct cd child whose text is exactly cgd.
			return aXPathNavigator.Matches(@"/*[local-name() = 'SendTransactionRequest']
                                                 /*[local-name() = 'kmehrmessage']/*[local-name() = 'folder']
                                                 /*[local-name() = 'transaction'][*[local-name() = 'cd'][text()=""cgd""]]");
		}
	}
}
