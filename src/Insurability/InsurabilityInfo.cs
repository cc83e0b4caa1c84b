using System;
using System.Runtime.InteropServices;

namespace EHealthConnector.Insurability
{
    /// <summary>
    /// The change of insurer within the asked period: the event and one transfer per move.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3043277D-0E23-4481-B8E4-59A56BA853F5")]
    public class GeneralSituation : IGeneralSituation
    {
        public EEventType Event { get; set; } = EEventType.ET_UNKNOWN;

        public Transfer[] TransferList { get; set; }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("1F589E40-D46E-46F3-BA47-B62362809183")]
    public class Transfer : ITransfer
    {
        public EDirectionType Direction { get; set; } = EDirectionType.DT_UNKNOWN;

        public DateTime DateTransfer { get; set; }

        /// <summary>The other insurer (mutuality) of the move.</summary>
        public string Vi { get; set; }
    }

    /// <summary>
    /// One insurability period of the answer with its codes.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("43014D29-2E06-4401-9E17-6B37C6D23926")]
    public class InsurabilityItem : IInsurabilityItem
    {
        public string RegNrWithMut { get; set; }

        public string Mutuality { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public string Ct1 { get; set; }

        public string Ct2 { get; set; }

        public string PaymentApproval { get; set; }

        public DateTime InsDate { get; set; }
    }
}
