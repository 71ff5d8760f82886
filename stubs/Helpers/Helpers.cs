// Stand-in for the Helpers namespace that the save manager imports; nothing from it is used.
namespace Helpers
{
	internal static class HelpersPlaceholder
	{
	}
}
