/*
 * COM-visible data holder for one entry in an ItemElement's Regime array, with no logic of its
 * own: two method enums, day fields, a time and day period, and an administration unit with a
 * Double quantity.
 */
using System;
using System.Runtime.InteropServices;
using EHealthConnector.Common;

// ReSharper disable CheckNamespace

namespace EHealthConnector.recipe {
    [ComVisible(true)]
    [ProgId("be.obsanor.Recipe.RegimeElement")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("DE36CD8C-0B5D-4498-8A39-1F13C544C844")]
    public class RegimeElement: IRegimeElement {

        public RegimeElementMethod Regimeelementmethod { get; set; }

        public Weekdagen Weekdag { get; set; }
        public UInt32 DagNummer { get; set; }
        public DateTime Wanneer { get; set; }

        public DayTimeMethod Daytimemethod { get; set; }
        public DateTime Hoelaat { get; set; }

        public Dayperiods Dagperiod { get; set; }
        public AdministrationUnit Administrationunit { get; set; }
        public Double Hoeveelheid { get; set; }
    }
}
