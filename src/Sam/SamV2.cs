using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using be.ehealth.businessconnector.dicsv5.exception;
using be.ehealth.businessconnector.dicsv5.session;
using be.ehealth.technicalconnector.idgenerator;
using be.ehealth.technicalconnector.utils;
using be.fgov.ehealth.dics.protocol.v5;
using EHealthConnector.Common;
using EHealthConnector.gmd;
using EHealthConnector.Util.Logging;
using org.joda.time;

namespace EHealthConnector.Sam
{
	/// <summary>
	/// SamV2 Class
	/// </summary>
	[Guid("168167EC-4219-4024-8F86-134AAEFA91DC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	public class SamV2 : ISamV2
	{
		/// <summary>
		/// constructor
		/// </summary>
		public SamV2()
		{
            // Every new instance sets the DICS v5 endpoint in the shared connector configuration,
            // so it applies to all later sessions in the process.
            be.ehealth.technicalconnector.config.ConfigFactory.getConfigValidator((java.util.List)null).getConfig().setProperty("endpoint.dicsv5", "https://services-acpt.ehealth.fgov.be/Dics/v5");
        }

        public SamV2Response SearchByName(BrasarenLanguage aLanguage, string aNamePart, SamV2ResultType aResultType)
        {
            // Only product and ingredient searches send a request; the other result types return
            // an empty response without contacting the service.
            var result = new SamV2Response();
            var tResultList = new List<SamV2ResultItem>();

            switch (aResultType)
            {
                case SamV2ResultType.PRODUCT:
                    HandleAmp(aLanguage, aNamePart, tResultList, result);
                    break;
                case SamV2ResultType.INGREDIENT:
                    HandleIngredient(aLanguage, aNamePart, tResultList, result);
                    break;
                case SamV2ResultType.UNKNOWN:
                    break;
                case SamV2ResultType.FORMULA:
                    break;
                case SamV2ResultType.INNCLUSTER:
                    break;
            }

            // Copy found results into the result
			var tSearchResultArray = result.Items;
			// Resizing the initially empty Items array to the list length and copying gives COM
			// clients a plain object array; with no hits Items stays a zero-length array rather
			// than null.
			Array.Resize(ref tSearchResultArray, tResultList.Count);
			Array.Copy(tResultList.ToArray(), tSearchResultArray, tSearchResultArray.Length);
			result.Items = tSearchResultArray;

			return result;
		}
		
		public SamV2Response SearchVmp(BrasarenLanguage aLanguage, string aVmpCode)
		{
            var result = new SamV2Response();
	
			var tVmpResultList = new List<SamV2VmpResultItem>();
			
            HandleVmp(aLanguage, aVmpCode, tVmpResultList, result);

			// Copy found results into the result
            var tVmpSearchResultArray = result.Items;
            Array.Resize(ref tVmpSearchResultArray, tVmpResultList.Count);
            Array.Copy(tVmpResultList.ToArray(), tVmpSearchResultArray, tVmpSearchResultArray.Length);

            result.Items = tVmpSearchResultArray;
            // Error is empty rather than null after a search without fault; a fault text set while
            // handling the request is returned to the caller.
            result.Error = result.Error ?? "";

			return result;
		}

        private void HandleIngredient(BrasarenLanguage aLanguage, string aNamePart, List<SamV2ResultItem> aSearchResults, SamV2Response aResponse)
        {
            var tFindAmpRequest = new FindAmpRequest();
            // Every request gets a fresh id and the current time as its issue instant, so a
            // request object is built per call and not reused.
            tFindAmpRequest.setId(IdGeneratorFactory.getIdGenerator("xsid").generateId());
            tFindAmpRequest.setIssueInstant(new org.joda.time.DateTime());

            var tByIngredientType = new FindByIngredientType();
            
            var nameType = new StandardSubstanceNameCriterionType();
            nameType.setValue(aNamePart);
            tByIngredientType.setSubstanceName(nameType);

            tFindAmpRequest.getFindByIngredients().add(tByIngredientType);
            
            HandleRequest(aLanguage, aSearchResults, aResponse, tFindAmpRequest);
        }

        private void HandleAmp(BrasarenLanguage aLanguage, string aNamePart, List<SamV2ResultItem> aSearchResults, SamV2Response aResponse)
        {
            var tFindAmpRequest = new FindAmpRequest();
            tFindAmpRequest.setId(IdGeneratorFactory.getIdGenerator("xsid").generateId());
            tFindAmpRequest.setIssueInstant(new org.joda.time.DateTime());

            var tByProductType = new FindByActualProductType();
            tByProductType.setAnyNamePart(aNamePart);

            tFindAmpRequest.setFindByProduct(tByProductType);
            HandleRequest(aLanguage, aSearchResults, aResponse, tFindAmpRequest);
        }
		
		private void HandleVmp(BrasarenLanguage aLanguage, string aVmpCode, List<SamV2VmpResultItem> aSearchResults, SamV2Response aResponse)
        {
            var tFindVmpRequest = new FindVmpRequest();
            tFindVmpRequest.setId(IdGeneratorFactory.getIdGenerator("xsid").generateId());
            tFindVmpRequest.setIssueInstant(new org.joda.time.DateTime());

            var tByVmpType = new FindByVirtualProductType();
            // Integer.valueOf throws on a code that is not a plain decimal integer, and that
            // exception is not caught by the request handler.
            tByVmpType.setVmpCode(java.lang.Integer.valueOf(aVmpCode));

            tFindVmpRequest.setFindByProduct(tByVmpType);
			HandleRequest(aLanguage, aSearchResults, aResponse, tFindVmpRequest);
        }

        private void HandleRequest(BrasarenLanguage aLanguage, List<SamV2ResultItem> aSearchResults, SamV2Response aResponse, FindAmpRequest aFindAmpRequest)
        {
            FindAmpResponse tResponse = null;
            Guid tGuid = Guid.NewGuid();

            try
            {
                // The request is written before the call, and a fault is written under the same
                // Guid, so a request file and its error file can be matched by name.
                Log.LogToTempFile(ConnectorXmlUtils.toString(aFindAmpRequest), $"{tGuid:N}_SAMV2_REQUEST.xml");
                tResponse = DicsSessionServiceFactory.getDicsSession().findAmp(aFindAmpRequest);
            }
            catch (DicsException dicsException)
            {
                // The SOAP fault string is preferred when it is non-blank; otherwise the exception
                // message is used. Only DicsException is caught here, so other failures from the
                // session propagate to the caller.
                var tFaultString = !string.IsNullOrWhiteSpace(dicsException.getFault()?.getFaultString()) ? dicsException.getFault()?.getFaultString() : dicsException.Message;
                aResponse.Error = tFaultString;
                Log.LogToTempFile(tFaultString, $"{tGuid:N}_SAMV2_REQUEST_ERROR.txt");
            }
            // A null response means the call failed and Error is already set, or the service
            // returned nothing; either way the result list stays empty.
            if (tResponse == null)
            {
                return;
            }
            var tConsultAmpTypeList = tResponse.getAmps();
            var tListIterator = tConsultAmpTypeList.listIterator();

            // SamId is set only when at least one product came back, so an empty search leaves
            // SamId null.
            if (tConsultAmpTypeList.isEmpty())
            {
                return;
            }

            aResponse.SamId = tResponse.getSamId();

            while (tListIterator.hasNext())
            {
                var consultAmpTypeItem = (ConsultAmpType)tListIterator.next();
                var amppListIterator = consultAmpTypeItem.getAmpps()?.listIterator();
                while(amppListIterator != null && amppListIterator.hasNext())
                {
                    var amppItem = (ConsultAmppType) amppListIterator.next();
                    // The first non-empty text wins: package prescription name, package abbreviated
                    // name, then the product's prescription, abbreviated and plain names.
                    // ExtractText returns "" rather than null when a text list has no entry in the
                    // requested language, so such a name is passed over like a missing one.
                    var prescriptionName = new[] { ExtractText(amppItem.getPrescriptionName(), aLanguage), ExtractText(amppItem.getAbbreviatedName(), aLanguage), ExtractText(consultAmpTypeItem.getPrescriptionName(), aLanguage), ExtractText(consultAmpTypeItem.getAbbreviatedName(), aLanguage), ExtractText(consultAmpTypeItem.getName(), aLanguage) }.FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";

                    var dmppsListIterator = amppItem.getDmpps().listIterator();
                    while (dmppsListIterator.hasNext())
                    {
                        // The SamId is checked again for each package, so a blank value from the
                        // response is re-read before every package is added.
                        if (string.IsNullOrWhiteSpace(aResponse.SamId))
                        {
                            aResponse.SamId = tResponse.getSamId();
                        }
                        var consultDmppTypeItem = (ConsultDmppType)dmppsListIterator.next();

                        //"P"	Community Pharmacies                                                   
                        //"S"	Hospitals                                                              
                        //"A"	All (special reimbursable packages)                                    
                        //"G"	Prison pharmacies                                                      
                        //"M"	Pharmacies of the Medical Federal Insurance Institutions               
                        if (consultDmppTypeItem.getDeliveryEnvironment() == "P")
                        {
                            // The package is kept when it has no end date, or when it has a start
                            // date already past and an end date still ahead, so an expired package
                            // is left out.
                            if (consultDmppTypeItem.getEndDate() == null || (consultDmppTypeItem.getStartDate() != null && consultDmppTypeItem.getStartDate().isBeforeNow()
                                                                          && consultDmppTypeItem.getEndDate() != null && consultDmppTypeItem.getEndDate().isAfterNow()))
                            {
                                aSearchResults.Add(
                                    new SamV2ResultItem
                                    {
                                        Form = string.Join(", ", ExtractForms(aLanguage, consultAmpTypeItem.getAmpComponents())),
                                        Ingredient = string.Join(", ", ExtractRealActualIngredients(aLanguage, consultAmpTypeItem.getAmpComponents())),
                                        Cnk = consultDmppTypeItem.getCodeType() == "CNK" ? consultDmppTypeItem.getCode() : "",
                                        CodeType = consultDmppTypeItem.getCodeType(),
                                        VmpCode = $"{consultAmpTypeItem.getVmpCode()}",
                                        ProductId = consultDmppTypeItem.getProductId(),
                                        Count = amppItem.getPackDisplayValue(),
                                        OfficialName = consultAmpTypeItem.getOfficialName(),
                                        Name = prescriptionName,
                                        Available = amppItem.getSupplyProblem() == null || amppItem.getSupplyProblem() != null && amppItem.getSupplyProblem().getExpectedEndOn() != null && amppItem.getSupplyProblem().getExpectedEndOn().isBeforeNow(),
                                        OutOfMarket = amppItem.getStatus() != "AUTHORIZED",
                                        Reimbursable = consultDmppTypeItem.isReimbursable()?.booleanValue() ?? false,
                                        SamV2ResultType = SamV2ResultType.PRODUCT
                                    });
                            }
                        }
                    }

                }

            }
        }
		
        private void HandleRequest(BrasarenLanguage aLanguage, List<SamV2VmpResultItem> aSearchResults, SamV2Response aResponse, FindVmpRequest aFindVmpRequest)
        {
            FindVmpResponse tResponse = null;
            Guid tGuid = Guid.NewGuid();
            try
            {
                Log.LogToTempFile(ConnectorXmlUtils.toString(aFindVmpRequest), $"{tGuid:N}_SAMV2_REQUEST.xml");
                tResponse = DicsSessionServiceFactory.getDicsSession().findVmp(aFindVmpRequest);
            }
            catch (DicsException dicsException)
            {
                var tFaultString = !string.IsNullOrWhiteSpace(dicsException.getFault()?.getFaultString()) ? dicsException.getFault()?.getFaultString() : dicsException.Message;
                aResponse.Error = tFaultString;
                Log.LogToTempFile(tFaultString, $"{tGuid:N}_SAMV2_REQUEST_ERROR.txt");
            }

            if (tResponse == null)
            {
                return;
            }
            var tConsultVmpTypeList = tResponse.getVmps();
            var tListIterator = tConsultVmpTypeList.listIterator();

            if (tConsultVmpTypeList.isEmpty())
            {
                return;
            }

            aResponse.SamId = tResponse.getSamId();

            while (tListIterator.hasNext())
            {
                var consultVmpTypeItem = (ConsultVmpType)tListIterator.next();
                
                // Each commented classification of a generic product becomes its own result item,
                // so one product can yield several rows sharing a name; a product without
                // classifications yields none.
                foreach (var classificationItem in consultVmpTypeItem.getCommentedClassifications().ToEnumerable<ConsultCommentedClassificationType>().ToList())
                {
                    var resultItem = new SamV2VmpResultItem
                    {
						Name = ExtractText(consultVmpTypeItem.getName(), aLanguage),
						Url = ExtractText(classificationItem.getUrl(), aLanguage),
						PosologyNote = ExtractText(classificationItem.getPosologyNote(), aLanguage)
					};
                    aSearchResults.Add(resultItem);
                }

            }
        }
		
		/// <summary>
		/// Returns null only for a null input and "" when no text matches the language, so callers
		/// relying on ?? fall through only on a missing text object. Only Dutch and French are
		/// supported; any other language throws, but only when at least one text is present to
		/// compare against.
		/// </summary>
		public static string ExtractText(ConsultTextType aInput, BrasarenLanguage aLanguage)
        {
            if (aInput == null)
            {
                return null;
            }

            var tTextIterator = aInput.getTexts().iterator();
            while (tTextIterator.hasNext())
            {
                var item = (Text) tTextIterator.next();
                switch (aLanguage)
                {
                    case BrasarenLanguage.LANG_NL:
                        if (item.getLang() == "nl")
                        {
                            return item.getValue();
                        }
                        break;
                    case BrasarenLanguage.LANG_FR:
                        if (item.getLang() == "fr")
                        {
                            return item.getValue();
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(aLanguage), aLanguage, null);
                }
            }
            return "";
        }

        private string[] ExtractRealActualIngredients(BrasarenLanguage aLanguage, java.util.List aAmpComponents)
        {
            var tIngredients = new List<string>();
            if (aAmpComponents.size() > 0)
            {

                foreach (var tAmpComponentObject in aAmpComponents.toArray())
                {
                    var tAmpComponentType = tAmpComponentObject as ConsultAmpComponentType;
                    if (tAmpComponentType != null)
                    {
                        if (tAmpComponentType.getRealActualIngredients().size() > 0)
                        {
                            foreach (var tRealActualIngredientObject in tAmpComponentType.getRealActualIngredients().toArray())
                            {
                                var tRealActualIngredientType = tRealActualIngredientObject as ConsultRealActualIngredientType;
                                if (tRealActualIngredientType != null)
                                {
                                    // A substance with no name in the requested language adds an
                                    // empty string, which still shows up as a separator in the
                                    // joined ingredient text.
                                    tIngredients.Add(ExtractText(tRealActualIngredientType.getSubstance().getName(), aLanguage));
                                }
                            }
                        }
                    }
                }
            }
            return tIngredients.ToArray();
        }

        private string[] ExtractForms(BrasarenLanguage aLanguage, java.util.List aAmpComponents)
        {
            var tForms = new List<string>();
            if (aAmpComponents.size() > 0)
            {

                foreach (var tAmpComponentObject in aAmpComponents.toArray())
                {
                    var tAmpComponentType = tAmpComponentObject as ConsultAmpComponentType;
                    if (tAmpComponentType != null)
                    {
                        // Forms are collected only for components that have at least one real
                        // actual ingredient, the same filter the ingredient list uses, so both
                        // lists skip the same components.
                        if (tAmpComponentType.getRealActualIngredients().size() > 0)
                        {
                            foreach (var tPharmaceuticalFormObject in tAmpComponentType.getPharmaceuticalForms().toArray())
                            {
                                var tPharmaceuticalFormType = tPharmaceuticalFormObject as PharmaceuticalFormWithStandardsType;
                                if (tPharmaceuticalFormType != null)
                                {
                                    tForms.Add(ExtractText(tPharmaceuticalFormType.getName(), aLanguage));
                                }
                            }
                        }
                    }
                }
            }
            return tForms.ToArray();
        }
    }

    /// <summary>
	/// SamV2Response class which returns search results
	/// </summary>
	[Guid("A4396496-9AD8-42BB-A583-77F9270BF94F")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SamV2Response : ISamV2Response
    {
        public string SamId { get; set; }
        /// <summary>
        /// Starts as an empty array so the search methods can resize it without a null check.
        /// </summary>
        public object[] Items { get; set; } = new object[0];
        public string Error { get; set; }
    }

    [Guid("64730DE2-1B04-47BE-807B-6F15B3547929")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SamV2ResultItem : ISamV2ResultItem
    {
        public string CodeType { get; set; }
        public string ProductId { get; set; }
        public string OfficialName { get; set; }
        public string Form { get; set; }
        public string Cnk { get; set; }
        public string VmpCode { get; set; }
        public SamV2ResultType SamV2ResultType { get; set; }
        public bool Reimbursable { get; set; }
        public string Ingredient { get; set; }
        public bool Available { get; set; }
        public bool OutOfMarket { get; set; }
        public string Count { get; set; }
        public string Name { get; set; }
    }

    [Guid("66A8235D-A1CE-4463-AAFC-C69C2779FC28")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SamV2VmpResultItem : ISamV2VmpResultItem
    {
	    public string Name { get; set; }
	    public string PosologyNote { get; set; }
	    public string Url { get; set; }
    }
}
