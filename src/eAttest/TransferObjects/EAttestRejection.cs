/*
 * A COM-visible rejection entry with value equality: two instances with the same transaction type,
 * index, codes and description compare equal and produce the same hash. The response types hold
 * these entries in their RejectionsList arrays.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using EHealthConnector.eAttest.TransferObjects.Contracts;

namespace EHealthConnector.eAttest.TransferObjects
{
	/// <summary>
    /// This class represents a eAttest Rejection
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B30A48CF-346B-46CE-9EE2-41F539C75044")]
    [ProgId("be.obsanor.eattest.Rejection")]
    public class EAttestRejection : IEAttestRejection,IEquatable<EAttestRejection>
	{
		public TransactionType TransactionType { get; set; }
		public int TransactionIndex { get; set; }
		public int Code { get; set; }
		public int CeCode { get; set; }
		public string Description { get; set; }

		#region Equality members

		/// <summary>
		/// Compares all five properties; Description uses string ==, which compares ordinally and
		/// counts two nulls as equal.
		/// </summary>
		public bool Equals(EAttestRejection aOther)
		{
			if (aOther == null)
			{
				return false;
			}

			if (ReferenceEquals(this, aOther))
			{
				return true;
			}

			return TransactionType == aOther.TransactionType &&
				   TransactionIndex == aOther.TransactionIndex &&
				   Code == aOther.Code &&
				   CeCode == aOther.CeCode &&
				   Description == aOther.Description;
		}

		public override bool Equals(object aObj)
		{
			if (aObj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, aObj))
			{
				return true;
			}

			// The exact type check rejects subclasses, which keeps equality symmetric between a
			// base instance and a derived one.
			if (aObj.GetType() != GetType())
			{
				return false;
			}

			return Equals((EAttestRejection) aObj);
		}

		/// <summary>
		/// The properties are settable, so changing one after an instance is stored as a hash set
		/// entry or dictionary key leaves it in the wrong bucket.
		/// </summary>
		[SuppressMessage("ReSharper", "NonReadonlyMemberInGetHashCode")]
		public override int GetHashCode()
		{
			// Folds each field in by multiplying by 397 and XOR-ing, and unchecked lets the
			// product wrap instead of throwing. For example, type 0, index 1, Code 2 and CeCode 0
			// give 1, then 397 XOR 2 = 399, then 399 * 397 = 158403.
			unchecked
			{
				int result = (int) TransactionType;
				result = (result * 397) ^ TransactionIndex;
				result = (result * 397) ^ Code;
				result = (result * 397) ^ CeCode;
				result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);
				return result;
			}
		}

		#endregion
	}
}
