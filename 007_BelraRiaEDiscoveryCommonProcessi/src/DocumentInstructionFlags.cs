namespace BelraRia.EDiscovery.Common.Processing
{
	/// <summary>
	/// Represents binary flags for document instructions.
	/// This class is used to easily assign flags to the
	/// database.
	/// </summary>
	public static class DocumentInstructionFlags
	{
		public const byte None = 0;
		/// <summary>
		/// Bit values stored as a byte in the database; combine new flags as powers of two.
		/// </summary>
		public const byte DeletingNeeded = 1;
	}
}
