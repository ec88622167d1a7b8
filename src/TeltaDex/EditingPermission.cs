namespace TeltaDex
{
	internal class EditingPermission
	{
		#region Fields
		public EditingPermissionId Id;
		string Description;
		#endregion Fields

		#region Methods

		public EditingPermission(string description)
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

		private static EditingPermissionId CurrentId;
	}
}
