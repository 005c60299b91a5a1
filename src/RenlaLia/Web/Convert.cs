using System.Resources;

namespace RenlaLia.Web
{
	/// <summary>
	/// Reads the converters' messages from the resource file beside this class (Convert.resx).
	/// </summary>
	internal static class Convert
	{
		static readonly ResourceManager resources = new ResourceManager(typeof(Convert));

		public static string GetResource(string name)
		{
			return resources.GetString(name);
		}
	}
}
