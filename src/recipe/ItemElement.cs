using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;

// ReSharper disable CheckNamespace

namespace EHealthConnector.recipe {
    /// <summary>
    /// One prescribed item inside XmlAllData.ItemLijst. It is COM-visible so the host can build the
    /// array itself.
    /// </summary>
    [ComVisible(true)]
    [ProgId("be.obsanor.Recipe.ItemElement")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("C132F8BF-38E1-4E8C-9F8C-CF3C7D31C67D")]
    public class ItemElement: IItemElement {

        public Items ItemType { get; set; }

        public string IntendedName { get; set; }
        public string IntendedCode { get; set; }

        public string Magistral { get; set; }

        public string Lang { get; set; }

        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Duration is a bare count. Its unit comes from EenheidDuration, so 3 with a unit of weeks
        /// means three weeks.
        /// </summary>
        public UInt32 Duration { get; set; }
        public Duration EenheidDuration { get; set; }
        public Periodicity Periodicity { get; set; }

        public string Posology { get; set; }

        /// <summary>
        /// Optional detailed intake schedule, one RegimeElement per intake moment.
        /// </summary>
        public RegimeElement[] Regime { get; set; }

        public String Instructionforpatient { get; set; } // : Wordt Pharmanet!
        public Temporality Temporality { get; set; } //: R - Permanent or S - Temporary

        public DrugRoute Drugroute { get; set; } //: oraal, gedeeltelijk, uitwendig

        public DateTime DeliveryDate { get; set; } //: Ge7fsied datum. Meestal wordt het blanco gelaten door de toedienen arts.
        public string ProductId { get; set; } //: CNK code. Dit wordt meestal ook weggelaten.
    }
}
