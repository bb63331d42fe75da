/*
 * Exception that carries only a message, with no inner exception.
 */
namespace WELBELIX.Core.Exceptions;

public class ValvavanOpenIdConnectException : Exception
{
    public ValvavanOpenIdConnectException(string message) : base(message)
    {
    }
}
