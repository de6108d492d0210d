/// <summary>
/// This class has no members. Nothing fills a difficulty slot from it.
/// </summary>
public class category9
{
}
