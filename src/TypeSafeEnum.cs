/// <summary>
/// Base for enum-like classes whose instances carry an int value and a name. == compares by value,
/// so separate instances with equal values are equal, and ToString returns the name.
/// </summary>
public class TypeSafeEnum
{
	private readonly string _name;
	private readonly int _value;
	
	protected TypeSafeEnum(int value, string name)
	{
		_value = value;
		_name = name;
	}
	
	private int Value
	{
		get
		{
			return _value;
		}
	}
	
	public override string ToString()
	{
		return _name;
	}

	public int ToInt()
	{
		return _value;
	}
	
	public static bool operator ==(TypeSafeEnum a, TypeSafeEnum b)
	{
		// Two nulls are equal; null and non-null are not.
		return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.Value == b.Value);
	}
	
	public static bool operator !=(TypeSafeEnum a, TypeSafeEnum b)
	{
		return !(a == b);
	}
}
