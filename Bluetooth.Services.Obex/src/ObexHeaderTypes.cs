namespace Bluetooth.Services.Obex
{
    /// <summary>Defines known OBEX header types.</summary>
    internal enum ObexHeaderTypes : byte
    {
        /// <summary>Reserved type.</summary>
        None            = 0,

        /// <summary>Connect request header.</summary>
        Connect         = 1,

        /// <summary>Get request header.</summary>
        Get             = 2,

        /// <summary>The initial header of a multi-packet PUT.</summary>
        FirstPut        = 3,

        /// <summary>The final header of a multi-packet PUT.</summary>
        LastPut         = 4,

        /// <summary>A PUT request header.</summary>
        BodyOnlyPut     = 5,

        /// <summary>Disconnect request header.</summary>
        Disconnect      = 6,

        /// <summary>Abort request header.</summary>
        Abort           = 7,

        /// <summary>A request for a file name header.</summary>
        Name            = 8,

        /// <summary>A request for file length header.</summary>
        Length          = 9,

        /// <summary>A request for type header.</summary>
        Type            = 10
    }
}
