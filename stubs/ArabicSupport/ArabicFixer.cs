// Stand-in for the ArabicSupport plugin's ArabicFixer, which reshapes Arabic text for display.
// This is a pass-through: Fix returns the text as it is given.
namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str)
		{
			return str;
		}
	}
}
