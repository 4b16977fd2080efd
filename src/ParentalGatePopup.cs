/*
 * Base class for parental gates. It supplies random digits, their spelled-out words and an
 * equality check, and requires subclasses to provide Submit and OnError.
 */
using UnityEngine;

public abstract class ParentalGatePopup : AbstractPopup
{
	public const int minNumber = 0;
	public const int maxNumber = 9;
	public const string one = "uno";
	public const string two = "dos";
	public const string three = "tres";
	public const string four = "cuatro";
	public const string five = "cinco";
	public const string six = "seis";
	public const string seven = "siete";
	public const string eight = "ocho";
	public const string nine = "nueve";
	public const string zero = "cero";

	public const string back = "X";

	protected abstract void Submit();
	public abstract void OnError(string errorMessage);

	protected int GetRandomNumber()
	{
		// Unity's integer Random.Range excludes its maximum, so this returns 0 to 8.
		return Random.Range(minNumber, maxNumber);
	}

	protected string GetWord(int number)
	{
		switch(number) {
		case 0:
			return zero;
		case 1:
			return one;
		case 2:
			return two;
		case 3:
			return three;
		case 4:
			return four;
		case 5:
			return five;
		case 6:
			return six;
		case 7:
			return seven;
		case 8:
			return eight;
		case 9:
			return nine;
		// Any value outside 0 to 9 also maps to the zero word.
		default:
			return zero;
		}
	}

	protected bool IsValidNumber(string number1, string number2)
	{
		// Compares the strings exactly, so "07" and "7" do not match.
		return number1.Equals(number2);
	}
}
