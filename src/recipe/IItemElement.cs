/*
 * Describes one prescription line as a COM dual interface: item kind, names and codes, dates, a
 * duration with its unit, periodicity, posology, a regime array, temporality, route and product
 * id. IXmlAllData.ItemLijst holds ItemElement values.
 */
using System;

namespace EHealthConnector.recipe
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("B0525377-A35E-4070-B643-D1D59C78B8A5")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IItemElement
    {
        Items ItemType { get; set; }
        String IntendedName { get; set; }
        String IntendedCode { get; set; }
        String Magistral { get; set; }
        String Lang { get; set; }
        DateTime BeginDate { get; set; }
        DateTime EndDate { get; set; }
        /// <summary>
        /// Being uint, Duration cannot be negative. Its unit comes from EenheidDuration, whose enum
        /// offers only DAG and WEEK; an unset unit reads as DAG, 0.
        /// </summary>
        uint Duration { get; set; }
        Duration EenheidDuration { get; set; }
        Periodicity Periodicity { get; set; }
        String Posology { get; set; }
        RegimeElement[] Regime { get; set; }
        String Instructionforpatient { get; set; }
        /// <summary>
        /// Temporality has no NONE member, so an unset value reads as ACUTE.
        /// </summary>
        Temporality Temporality { get; set; }
        /// <summary>
        /// DrugRoute's zero value is NONE, so an unset route reads as NONE.
        /// </summary>
        DrugRoute Drugroute { get; set; }
        DateTime DeliveryDate { get; set; }
        String ProductId { get; set; }
    }
}
