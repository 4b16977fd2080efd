/*
 * An exception carrying only a message, for invalid segments.
 */
using System;

public class InvalidSegmentException : Exception
{
	public InvalidSegmentException(string message)
		: base(message)
	{
	}
}
