/*
 * Zero, the default, does nothing; EnableThenPlay enables before playing.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
