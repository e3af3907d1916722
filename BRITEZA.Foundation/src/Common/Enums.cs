/*
 * Horizontal and vertical text placement choices; the zero value unKnow matches no placement case.
 */
namespace BRITEZA.Foundation.Common
{
	public enum Align : int
	{
		unKnow = 0,
		Left = 1,
		Right = 2,
		Mid = 3,
	}

	public enum Layer : int
	{
		unKnow = 0,
		Top = 1,
		Mid = 2,
		Bottom = 3,
	}
}
