namespace TeltaDex
{
	internal class PrintingPermission
	{
		#region Fields
		public PrintingPermissionId Id;
		string Description;
		#endregion Fields

		#region Methods
		public PrintingPermission(string description)
		{
			Id = CurrentId;
			CurrentId++;
			Description = description;
		}

		public override string ToString()
		{
			return Description;
		}
		#endregion Methods

		private static PrintingPermissionId CurrentId;

	}
}
