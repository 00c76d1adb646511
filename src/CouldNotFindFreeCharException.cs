/*
 * Declares a parameterless exception type with no message or data of its own.
 */
using System;

public class CouldNotFindFreeCharException : Exception
{
    public CouldNotFindFreeCharException()
        : base()
    {
    }
}
