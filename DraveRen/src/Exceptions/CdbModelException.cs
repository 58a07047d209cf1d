/*
 * An exception type that carries a message and the exception it wraps.
 */
using System;

namespace Melvitia.Exceptions
{
  public class CdbModelException : Exception
  {
    public CdbModelException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
