/*
 * The axis choice taken by the scale actions; All is its single member.
 */
namespace Alpha
{
	public enum Axes
	{
		All
	}
}
