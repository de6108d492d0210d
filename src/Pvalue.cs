/// <summary>
/// Mutable holder for one value; the copy constructor copies another holder's current value into a
/// new object.
/// </summary>
public class Pvalue<T>
{

	public T value;

	public Pvalue(T _value)
	{
		value = _value;

	}

	public Pvalue(Pvalue<T> pVal)
	{
		value = pVal.value;
	}
}
