/// <summary>
/// Holds one quiz question's text and exactly four answer strings, kept in the order they were
/// passed in.
/// </summary>
public class BonusQuestion
{
    public string question { get; private set; }
    public string[] answers { get; private set; }
    public BonusQuestion(string q, string a1, string a2, string a3, string a4)
    {
        question = q;
        answers = new string[4];
        answers[0] = a1;
        answers[1] = a2;
        answers[2] = a3;
        answers[3] = a4;
    }
}
