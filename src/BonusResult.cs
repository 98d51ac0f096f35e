/// <summary>
/// None, the zero default, plus four named bonus results.
/// </summary>
public enum BonusResult
{
   None,
   Futurist,
   Minimalist,
   Surrealist,
   Conceptualist
}
