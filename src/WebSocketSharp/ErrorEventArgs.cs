using System;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents the event data for the <see cref="WebSocket.OnError"/> event.
  /// </summary>
  public class ErrorEventArgs : EventArgs
  {
    #region Private Fields

    private Exception _exception;
    private string    _message;

    #endregion

    #region Internal Constructors

    /// <summary>
    /// Error with no exception attached.
    /// </summary>
    internal ErrorEventArgs (string message)
      : this (message, null)
    {
    }

    internal ErrorEventArgs (string message, Exception exception)
    {
      _message = message;
      _exception = exception;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the exception that caused the <see cref="WebSocket.OnError"/> event
    /// if it is due to an exception; otherwise, <see langword="null"/>.
    /// </summary>
    /// <value>
    /// An <see cref="System.Exception"/> that caused the event,
    /// or <see langword="null"/> if it is not due to an exception.
    /// </value>
    public System.Exception Exception {
      get {
        return _exception;
      }
    }

    /// <summary>
    /// Gets the error message for the <see cref="WebSocket.OnError"/> event.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that represents the error message.
    /// </value>
    public string Message {
      get {
        return _message;
      }
    }

    #endregion
  }
}
