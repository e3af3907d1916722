/*
 * Internal type whose only member is an empty public constructor; it holds no state.
 */
namespace BRITEZA.Foundation.GDI
{
	internal class GraphColorTheme
	{
		public GraphColorTheme()
		{
		}
	}
}
