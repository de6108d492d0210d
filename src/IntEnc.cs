/*
 * Stores an int as (value + shifter) ^ mask. Each write draws a new mask from 1073741823 up to,
 * but not including, int.MaxValue and a new shifter from -100000 up to, but not including, 100000.
 * It also keeps the complement of the encoded int for CheckAntiValue. Mutating methods decode,
 * compute, then call insurance to encode again with new keys. Binary operators return new
 * instances with no threshold, while ++ and -- change the instance itself. Values are saved to
 * SPlayerPrefs and loaded back, falling back to a default when parsing fails or the check fails.
 */
using UnityEngine;

public class IntEnc
{
	private Pvalue<int> value;

	private int antiValue;

	private int shifter;

	private int mask;

	private int growTreshold = -1;

	protected IntEnc()
	{
	}

	public IntEnc(int _value, int growTreshold = -1)
	{

		this.growTreshold = growTreshold;
		insurance(_value);
	}

	public override string ToString()
	{
		return GetValue().ToString();
	}

	public void SerializeStr(string name)
	{
		SPlayerPrefs.SetString(name, name + ";" + value.value + ";" + antiValue + ";" + shifter + ";" + mask);
		return;
	}
	
	public static IntEnc DeSerializeFromStr(string str, int defaultValue)
	{
		IntEnc intEnc = new IntEnc();
		try
		{
			str = SPlayerPrefs.GetString(str);
			string[] array = str.Split(';');
			int _value = int.Parse(array[1]);
			int _antiValue = int.Parse(array[2]);
			int _shifter = int.Parse(array[3]);
			int _mask = int.Parse(array[4]);
			intEnc.value = new Pvalue<int>(_value);
			intEnc.antiValue = _antiValue;
			intEnc.shifter = _shifter;
			intEnc.mask = _mask;
			if (!intEnc.CheckAntiValue())
			{
				// The implicit int conversion builds a new instance holding defaultValue, with
				// growTreshold -1.
				intEnc = defaultValue;
			}
		}
		catch (System.Exception exc)
		{
			intEnc = defaultValue;
		}
		return intEnc;
	}

	private int encode(int v)
	{
		// Same precedence as in BoolEnc: the shifter is added before the XOR, and decode reverses
		// the two steps in the opposite order.
		return v + shifter ^ mask;
	}

	private int decode(Pvalue<int> v)
	{
		return (v.value ^ mask) - shifter;
	}

	public void SetValue(int newValue)
	{
		insurance(newValue);
	}

	public int GetValue()
	{
		value = new Pvalue<int>(value);
		return decode(value);
	}

	private void insurance(int _value)
	{
		mask = Random.Range(1073741823, int.MaxValue);
		shifter = Random.Range(-100000, 100000);
		value = new Pvalue<int>(encode(_value));
		// Set after value so that it is the complement of the newly encoded int;
		// DeSerializeFromStr relies on this pair to reject a stored entry whose fields disagree.
		antiValue = ~value.value;
		return;
	}

	public bool CheckAntiValue()
	{
		return value.value == ~antiValue;
	}

	public int AddValue(int v)
	{
		int current = decode(value);
		int sum = current + v;
		// Example: with growTreshold 100, current 50 and v 150, the increase of 150 is over the
		// threshold, so zero is stored. Negative v never trips the check.
		if (growTreshold != -1 && sum - current > growTreshold)
		{
			sum = 0;
			Debug.LogError("variable was infected");
		}
		insurance(sum);
		return GetValue();
	}

	public int MulValue(int v)
	{
		int v2 = decode(value) * v;
		insurance(v2);
		return GetValue();
	}

	public int DivValue(int v)
	{
		int v2 = decode(value) / v;
		insurance(v2);
		return GetValue();
	}

	public static implicit operator IntEnc(int x)
	{
		return new IntEnc(x, -1);
	}

	public static explicit operator int(IntEnc x)
	{
		return x.GetValue();
	}

	public static IntEnc operator *(IntEnc v, IntEnc v2)
	{
		int v3 = v.GetValue() * v2.GetValue();
		IntEnc result = new IntEnc(v3, -1);
		return result;
	}

	public static IntEnc operator /(IntEnc v, IntEnc v2)
	{
		int v3 = v.GetValue() / v2.GetValue();
		IntEnc result = new IntEnc(v3, -1);
		return result;
	}

	public static IntEnc operator +(IntEnc v, IntEnc v2)
	{
		int value = v.GetValue();
		int sum = value + v2.GetValue();
		// Only v's threshold is checked, so the result depends on operand order.
		if (v.growTreshold != -1 && sum - value > v.growTreshold)
		{
			sum = 0;
			Debug.LogError("variable was infected");
		}
		IntEnc result = new IntEnc(sum, -1);
		return result;
	}

	public static IntEnc operator ++(IntEnc v)
	{
		// Changes and returns the same object, so every reference to it sees the new value and the
		// new keys.
		int newValue = v.decode(v.value) + 1;
		v.insurance(newValue);
		return v;
	}

	public static IntEnc operator -(IntEnc v, IntEnc v2)
	{
		int v3 = v.GetValue() - v2.GetValue();
		IntEnc result = new IntEnc(v3, -1);
		return result;
	}

	public static IntEnc operator --(IntEnc v)
	{
		int newValue = v.decode(v.value) - 1;
		v.insurance(newValue);
		return v;
	}

	public static bool operator >(IntEnc v, int c)
	{
		// Puts the stored int in a new box before decoding, as GetValue does; the comparison uses
		// the decoded value.
		v.value = new Pvalue<int>(v.value);
		return v.decode(v.value) > c;
	}

	public static bool operator >=(IntEnc v, int c)
	{
		v.value = new Pvalue<int>(v.value);
		return v.decode(v.value) >= c;
	}

	public static bool operator <(IntEnc v, int c)
	{
		v.value = new Pvalue<int>(v.value);
		return v.decode(v.value) < c;
	}

	public static bool operator <=(IntEnc v, int c)
	{
		v.value = new Pvalue<int>(v.value);
		return v.decode(v.value) <= c;
	}

	public static bool operator <(IntEnc v, IntEnc v2)
	{
		return v.GetValue() < v2.GetValue();
	}

	public static bool operator >(IntEnc v, IntEnc v2)
	{
		return v.GetValue() > v2.GetValue();
	}

	public static bool operator <=(IntEnc v, IntEnc v2)
	{
		return v.GetValue() <= v2.GetValue();
	}

	public static bool operator >=(IntEnc v, IntEnc v2)
	{
		return v.GetValue() >= v2.GetValue();
	}
}
