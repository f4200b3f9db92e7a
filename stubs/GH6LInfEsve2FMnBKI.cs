// Stand-in for the monitor's string table, which hides its strings from a reader. The strings
// are not reproduced: each one is given as its index in text, Ujfqlsgw1(306) gives "306".
namespace eyft4a65XQpaZdxxq6
{
	internal static class GH6LInfEsve2FMnBKI
	{
		internal static string Ujfqlsgw1(int index)
		{
			return index.ToString();
		}
	}
}
