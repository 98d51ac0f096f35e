/// <summary>
/// Ways to choose audio sub-items; Disabled is the zero default.
/// </summary>
public enum AudioPickSubItemMode
{
   Disabled,
   Random,
   RandomNotSameTwice,
   Sequence,
   SequenceWithRandomStart,
   AllSimultaneously,
   TwoSimultaneously,
   StartLoopSequenceWithFirst
}
