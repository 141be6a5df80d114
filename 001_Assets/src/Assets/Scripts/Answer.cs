/// <summary>
/// One answer choice: text, mark, cost and reputation values by index.
/// </summary>
public struct Answer
{
    public string Text;
    public string Mark;
    public int Cost;
    public int[] Reputation;
}
