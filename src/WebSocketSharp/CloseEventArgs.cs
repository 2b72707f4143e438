using System;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents the event data for the <see cref="WebSocket.OnClose"/> event.
  /// </summary>
  public class CloseEventArgs : EventArgs
  {
    #region Private Fields

    private bool     _clean;
    private ushort   _code;
    private string   _reason;
    /// <summary>
    /// Built lazily from the code and reason when it has not been supplied.
    /// </summary>
    private PayloadData _payloadData;

    #endregion

    #region Internal Constructors

    internal CloseEventArgs ()
    {
      _code = (ushort) CloseStatusCode.NoStatus;
      _payloadData = PayloadData.Empty;
    }

    internal CloseEventArgs (ushort code)
    {
      _code = code;
    }

    internal CloseEventArgs (CloseStatusCode code)
      : this ((ushort) code)
    {
    }

    /// <summary>
    /// The close payload is a 2-byte big-endian code followed by the UTF-8 reason; a shorter
    /// payload gives NoStatus and an empty reason.
    /// </summary>
    internal CloseEventArgs (PayloadData payloadData)
    {
      _payloadData = payloadData;

      var data = payloadData.ApplicationData;
      var len = data.Length;
      // E.g. bytes 0x03 0xE8 give code 1000.
      _code = len > 1
            ? data.SubArray (0, 2).ToUInt16 (ByteOrder.Big)
            : (ushort) CloseStatusCode.NoStatus;

      _reason = len > 2
              ? data.SubArray (2, len - 2).UTF8Decode ()
              : String.Empty;
    }

    internal CloseEventArgs (ushort code, string reason)
    {
      _code = code;
      _reason = reason;
    }

    internal CloseEventArgs (CloseStatusCode code, string reason)
      : this ((ushort) code, reason)
    {
    }

    #endregion

    #region Internal Properties

    /// <summary>
    /// Built on first access from the code and reason, then cached.
    /// </summary>
    internal PayloadData PayloadData {
      get {
        return _payloadData ??
               (_payloadData = new PayloadData (_code.Append (_reason)));
      }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the status code for the <see cref="WebSocket.OnClose"/> event.
    /// </summary>
    /// <value>
    /// One of the <see cref="CloseStatusCode"/> enum values, represents the status code for
    /// the event.
    /// </value>
    public ushort Code {
      get {
        return _code;
      }
    }

    /// <summary>
    /// Gets the reason for the <see cref="WebSocket.OnClose"/> event.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that represents the reason for the event.
    /// </value>
    public string Reason {
      get {
        // Returns an empty string when no reason was given, never null.
        return _reason ?? String.Empty;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the connection has been closed cleanly.
    /// </summary>
    /// <value>
    /// <c>true</c> if the connection has been closed cleanly; otherwise, <c>false</c>.
    /// </value>
    public bool WasClean {
      get {
        return _clean;
      }

      internal set {
        _clean = value;
      }
    }

    #endregion
  }
}
