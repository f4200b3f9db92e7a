// Stand-in for the launcher's string table, which hides its strings from a reader. The strings
// are not reproduced: each one is given as its index in text, GetString(1852) gives "1852".
namespace SyvoTor
{
	internal static class ResourceStrings
	{
		internal static string GetString(int index)
		{
			return index.ToString();
		}
	}
}
