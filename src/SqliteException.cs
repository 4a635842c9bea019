/*
 * An Exception subclass whose only constructor passes a message to the base.
 */
using System;

public class SqliteException : Exception
{
    public SqliteException(string message) : base(message)
    {
        
    } 
}
