/*
 * Holds a boolean as an encoded int: true is the constant boolTrue, false is its negative, and a
 * value counts as true when it decodes above zero. Every write goes through insurance, which draws
 * a fresh random mask and shifter, stores the encoded int in a new Pvalue box and keeps its
 * bitwise complement in antiValue, so CheckAntiValue can test that the two still agree. Reads
 * decode with the current mask and shifter, so all four fields must change together; SerializeStr
 * writes all four out.
 */
using UnityEngine;

public class BoolEnc
{
	private Pvalue<int> value;

	private int antiValue;

	private int shifter;

	private int mask;

	protected BoolEnc()
	{
	}

	public BoolEnc(int _value)
	{
		insurance(_value);
	}

	private static int boolTrue = 74356;

	public override string ToString()
	{
		return GetValue().ToString();
	}

	public string SerializeStr(string name)
	{
		return name + ";" + value.value + ";" + antiValue + ";" + shifter + ";" + mask;
	}

	/// <summary>
	/// Expects the SerializeStr layout. Field 0, the name, is ignored, and a short or non-numeric
	/// string throws from the array index or int.Parse.
	/// </summary>
	public static BoolEnc DeSerializeFromStr(string str)
	{
		string[] strArr = str.Split(';');
		int _value = int.Parse(strArr[1]);
		int _antiValue = int.Parse(strArr[2]);
		int _shifter = int.Parse(strArr[3]);
		int _mask = int.Parse(strArr[4]);
		return new BoolEnc
		{
			value = new Pvalue<int>(_value),
			antiValue = _antiValue,
			shifter = _shifter,
			mask = _mask
		};
	}

	/// <summary>
	/// Parsed as (v + shifter) ^ mask because + binds tighter than ^. Example with shifter 3 and
	/// mask 6: encode(5) is 8 ^ 6 = 14, and decode gives (14 ^ 6) - 3 = 5.
	/// </summary>
	private int encode(int v)
	{
		return v + shifter ^ mask;
	}

	private int decode(Pvalue<int> v)
	{
		return (v.value ^ mask) - shifter;
	}

	public void SetValue(bool newValue)
	{
		insurance((!newValue) ? (-boolTrue) : boolTrue);
	}

	public int GetValue()
	{
		// Puts the stored int in a new Pvalue object before decoding; the decoded result is the
		// same.
		value = new Pvalue<int>(value);
		return decode(value);
	}

	private void insurance(int _value)
	{
		mask = Random.Range(1073741823, int.MaxValue);
		shifter = Random.Range(-100000, 100000);
		value = new Pvalue<int>(encode(_value));
		antiValue = ~value.value;
	}

	public bool CheckAntiValue()
	{
		return value.value == ~antiValue;
	}

	public int AddValue(int v)
	{
		int v2 = decode(value) + v;
		insurance(v2);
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

	public override bool Equals(object obj)
	{
		return obj is BoolEnc && decode(value) == ((BoolEnc)obj).decode(((BoolEnc)obj).value);
	}

	public override int GetHashCode()
	{
		return decode(value);
	}

	public static bool operator true(BoolEnc x)
	{
		return x.decode(x.value) > 0;
	}

	public static bool operator false(BoolEnc x)
	{
		return x.decode(x.value) <= 0;
	}

	public static implicit operator BoolEnc(bool x)
	{
		return (!x) ? new BoolEnc(-boolTrue) : new BoolEnc(boolTrue);
	}

	public static explicit operator bool(BoolEnc x)
	{
		return x.decode(x.value) > 0;
	}

	public static BoolEnc operator ==(BoolEnc x, BoolEnc y)
	{
		return (x.decode(x.value) <= 0 || y.decode(y.value) <= 0) ? ((x.decode(x.value) > 0 || y.decode(y.value) > 0) ? new BoolEnc(-boolTrue) : new BoolEnc(boolTrue)) : new BoolEnc(boolTrue);
	}

	public static BoolEnc operator !=(BoolEnc x, BoolEnc y)
	{
		return (x.decode(x.value) <= 0 || y.decode(y.value) > 0) ? ((x.decode(x.value) > 0 || y.decode(y.value) <= 0) ? new BoolEnc(-boolTrue) : new BoolEnc(boolTrue)) : new BoolEnc(boolTrue);
	}
}
