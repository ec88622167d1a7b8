/*
 * Declares the attribute type that marks extension methods.
 */
namespace System.Runtime.CompilerServices
{
	public class ExtensionAttribute : Attribute
	{
		public ExtensionAttribute()
		{
		}
	}
}
