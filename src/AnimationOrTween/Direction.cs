/*
 * Signed play direction: -1 reverses, 1 plays forward, 0 toggles.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
