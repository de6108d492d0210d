/*
 * Stores a float as (value + shifter) / mask and decodes it by multiplying by mask and subtracting
 * shifter. Each write draws a new mask between 125 and 735 and a new shifter between -1 and 1, so
 * a read can differ slightly from the value written because float division and multiplication
 * round. antiValue is the complement of the encoded float truncated to int, so CheckAntiValue
 * compares only the integer part. Values are saved to SPlayerPrefs and loaded back; a load that
 * fails to parse or fails the check gives a default. The add paths store zero and log an error
 * when one increase exceeds growTreshold.
 */
using UnityEngine;

public class FloatEnc
{
	private Pvalue<float> value;

	private int antiValue;

	private float shifter;

	private float mask;

	private float growTreshold = -1f;

	protected FloatEnc()
	{
	}

	public FloatEnc(float _value, float growTreshold = -1f)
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
		// Stores name;encoded;anti;shifter;mask under the key name; DeSerializeFromStr reads
		// fields 1 to 4 back in this order.
		SPlayerPrefs.SetString(name, name + ";" + value.value + ";" + antiValue + ";" + shifter + ";" + mask);
		return;
	}

	public static FloatEnc DeSerializeFromStr(string str, float defaultValue)
	{
		FloatEnc floatEnc = new FloatEnc();
		try
		{
			str = SPlayerPrefs.GetString(str);
			string[] array = str.Split(';');
			float _value = float.Parse(array[1]);
			int _antiValue = int.Parse(array[2]);
			float _shifter = float.Parse(array[3]);
			float _mask = float.Parse(array[4]);
			floatEnc.value = new Pvalue<float>(_value);
			floatEnc.antiValue = _antiValue;
			floatEnc.shifter = _shifter;
			floatEnc.mask = _mask;
			if (!floatEnc.CheckAntiValue())
			{
				// The assignment goes through the implicit float conversion, so the result is a
				// new instance holding defaultValue with no grow threshold.
				floatEnc = defaultValue;
			}
		}
		catch (System.Exception exc)
		{
			floatEnc = defaultValue;
		}
		return floatEnc;
	}

	private float encode(float v)
	{
		return (v + shifter) / mask;
	}

	private float decode(Pvalue<float> v)
	{
		return v.value * mask - shifter;
	}

	public void SetValue(float newValue)
	{
		insurance(newValue);
	}

	public float GetValue()
	{
		value = new Pvalue<float>(value);
		return decode(value);
	}

	private void insurance(float _value)
	{
		mask = Random.Range(125f, 735f);
		shifter = Random.Range(-1f, 1f);
		value = new Pvalue<float>(encode(_value));
		antiValue = ~(int)value.value;
		return;
	}

	public bool CheckAntiValue()
	{
		return (int)value.value == ~antiValue;
	}

	public float AddValue(float v)
	{
		float current = decode(value);
		float sum = current + v;
		// Example: with growTreshold 10, current 5 and v 12, sum is 17, an increase of 12, so zero
		// is stored. A threshold of -1 turns the check off.
		if (growTreshold != -1f && sum - current > growTreshold)
		{
			sum = 0f;
			Debug.LogError("variable was infected");
		}
		insurance(sum);
		return GetValue();
	}

	public float MulValue(float v)
	{
		float v2 = decode(value) * v;
		insurance(v2);
		return GetValue();
	}

	public float DivValue(float v)
	{
		float v2 = decode(value) / v;
		insurance(v2);
		return GetValue();
	}

	public static implicit operator FloatEnc(float x)
	{
		return new FloatEnc(x, -1f);
	}

	public static explicit operator float(FloatEnc x)
	{
		return x.GetValue();
	}

	public static FloatEnc operator *(FloatEnc v, FloatEnc v2)
	{
		float v3 = v.GetValue() * v2.GetValue();
		FloatEnc result = new FloatEnc(v3, -1f);
		return result;
	}

	public static FloatEnc operator /(FloatEnc v, FloatEnc v2)
	{
		float v3 = v.GetValue() / v2.GetValue();
		FloatEnc result = new FloatEnc(v3, -1f);
		return result;
	}

	public static FloatEnc operator +(FloatEnc v, FloatEnc v2)
	{
		float value = v.GetValue();
		float sum = value + v2.GetValue();
		// Only the left operand's threshold is checked, and the returned instance has none (-1).
		if (v.growTreshold != -1f && sum - value > v.growTreshold)
		{
			sum = 0f;
			Debug.LogError("variable was infected");
		}
		FloatEnc result = new FloatEnc(sum, -1f);
		return result;
	}

	public static FloatEnc operator ++(FloatEnc v)
	{
		float newValue = v.decode(v.value) + 1f;
		v.insurance(newValue);
		return v;
	}

	public static FloatEnc operator -(FloatEnc v, FloatEnc v2)
	{
		float v3 = v.GetValue() - v2.GetValue();
		FloatEnc result = new FloatEnc(v3, -1f);
		return result;
	}

	public static FloatEnc operator --(FloatEnc v)
	{
		float newValue = v.decode(v.value) - 1f;
		v.insurance(newValue);
		return v;
	}
}
