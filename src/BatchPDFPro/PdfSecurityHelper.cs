namespace BatchPDFPro
{
	/// <summary>
	/// Specifies which document printing operations are allowed for a PDF file.
	/// </summary>
	class PrintingPermission
	{
		public PrintingPermissionId Id;
		readonly string Description;
		/// <summary>
		/// Ids come from a static counter, so the Nth permission created gets Id N-1. Creation
		/// order must match the PrintingPermissionId values.
		/// </summary>
		private static PrintingPermissionId CurrentId = 0;
		/// <summary>
		/// Creates a new permission.
		/// </summary>
		public PrintingPermission(string description)
		{
			Id = CurrentId;
			CurrentId = (PrintingPermissionId)(CurrentId + 1);
			Description = description;
		}


		public override string ToString()
		{
			return Description;
		}
	}

	/// <summary>
	/// Specifies which document editing operations are allowed for a PDF file.
	/// </summary>
	class EditingPermission
	{
		public EditingPermissionId Id;
		readonly string Description;
		/// <summary>
		/// Same rule as PrintingPermission: creation order must match the EditingPermissionId
		/// values.
		/// </summary>
		private static EditingPermissionId CurrentId = 0;
		
		/// <summary>
		/// Creates a new permission.
		/// </summary>
		public EditingPermission(string description)
		{
			Id = CurrentId;
			CurrentId = (EditingPermissionId)(CurrentId + 1);
			Description = description;
		}

		public override string ToString()
		{
			return Description;
		}
	}

	/// <summary>
	/// Specifies the encryption algorithm and version to use when protecting a PDF file.
	/// </summary>
	class EncryptionType
	{
		public int Id;
		readonly string Description;
		/// <summary>
		/// Ids follow creation order, starting at 0.
		/// </summary>
		private static int CurrentId = 0;

		/// <summary>
		/// Creates a new Encryption Type.
		/// </summary>
		public EncryptionType(string description)
		{
			Id = CurrentId;
			CurrentId++;
			Description = description;
		}


		public override string ToString()
		{
			return Description;
		}
	}
}
