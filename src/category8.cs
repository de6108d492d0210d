/// <summary>
/// This class has no members. The code shown never fills a difficulty slot from it.
/// </summary>
public class category8
{
}
