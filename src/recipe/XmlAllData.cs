using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;
// ReSharper disable CheckNamespace

namespace EHealthConnector.recipe {
    /// <summary>
    /// COM-exposed data holder that the host application fills and passes to
    /// Recipe.CreatePrescription. It has no public interface of its own (ClassInterfaceType.None),
    /// so callers reach it only through IXmlAllData.
    /// </summary>
    [ComVisible(true)]
    [ProgId("be.obsanor.Recipe.XmlAllData")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C46D65D5-A0B7-4E1C-9E36-C2DFADAFABF7")]
    public class XmlAllData: IXmlAllData {

        public string ZipArts { get; set; }
        public string CityArts { get; set; }
        public string StreetArts { get; set; }
        public string TelefoonArts { get; set; }
        public string VoornaamArts { get; set; }
        public string AchternaamArts { get; set; }

        public string ArtsId { get; set; }
        /// <summary>
        /// Nihii is read by CreateXml when it builds the message; Inss is not read. Recipe itself reads
        /// only PatientId, PrescriptionType, VisiLocked and ExpirationDate.
        /// </summary>
        public string Inss { get; set; }
        public string Nihii { get; set; }

        public string VoornaamPatient { get; set; }
        public string AchternaamPatient { get; set; }
        public string PatientId { get; set; }
        public DateTime BirthDay { get; set; }
        public Sexe Sex { get; set; }
 
        public ItemElement[] ItemLijst { get; set; }

        /// <summary>
        /// When true, the prescription is sent with the vision value "Locked". When false, null is
        /// sent.
        /// </summary>
        public bool VisiLocked { get; set; }
        /// <summary>
        /// Sent as date only in yyyy-MM-dd form, so the time part is dropped. For example,
        /// 2024-03-05 17:40 becomes "2024-03-05".
        /// </summary>
        public DateTime ExpirationDate { get; set; } 
        public string SamId { get; set; }

        /**
         *<pre>
         * 'S' == Simple : voorschrift dat medicamenten bevat die gevaarloos zijn  
         *                 Indien opgegeven kan de verstrekker met de tijd besparen
         *                 want bevat gecontroleerde standaardteksten.
         * 'M' ==Magistral -> de formule van de apteker. Heel wat verplichte velden
         * 'E' ==Extemporaneous -> Voorschrift dat niet in de Belgische pharmacopee staat
         *                         (inhoud van de HPX ...) Hier zijn alle velden nog steeds 
         *                         verplicht
         *</pre>
         */
        public string PrescriptionType { get; set; }

    }
}
