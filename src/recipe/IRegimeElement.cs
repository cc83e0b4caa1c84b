/*
 * Dual COM interface for one dosage regime element. A method with a weekday, day number or date
 * says when it applies. A time method with a clock time or a day period sets the moment in the
 * day, and a quantity (for example 0.5) gives the amount in its unit.
 */
using System;

namespace EHealthConnector.recipe
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("403C5B7D-1177-4734-A4A1-23DAE8F565D9")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    public interface IRegimeElement
    {
        RegimeElementMethod Regimeelementmethod { get; set; }
        Weekdagen Weekdag { get; set; }
        uint DagNummer { get; set; }
        DateTime Wanneer { get; set; }
        DayTimeMethod Daytimemethod { get; set; }
        DateTime Hoelaat { get; set; }
        Dayperiods Dagperiod { get; set; }
        AdministrationUnit Administrationunit { get; set; }
        double Hoeveelheid { get; set; }
    }
}
