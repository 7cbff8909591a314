namespace Bluetooth.Services.Obex
{
    /// <summary> OBEX server responses.</summary>
    internal enum ObexServiceResponses : byte
    {
        /// <summary>The next byte is not an OBEX response code.</summary>
        None                        = 0,

        /// <summary>Operation was successful.</summary>
        Success                     = 0xA0,

        /// <summary>Operation in progress, server requests additional data.</summary>
        Continue                    = 0x90,

        /// <summary>Received request was invalid</summary>
        BadRequest                  = 0xC0,

        /// <summary>Client does not have access rights.</summary>
        Forbidden                   = 0xC3,

        /// <summary>Object is not found.</summary>
        NotFound                    = 0xC4,

        /// <summary>Method is not allowed on the requested object.</summary>
        MethodNotAllowed            = 0xC5,

        /// <summary>Operation timed out.  Client should close the connection.</summary>
        RequestTimeOut              = 0xC8,

        /// <summary>Request length is required.</summary>
        LengthRequired              = 0xCB,

        /// <summary>The requested object is too large for the protocol.</summary>
        RequestedEntityTooLarge     = 0xCD,

        /// <summary>The request object is not supported by the server.</summary>
        UnsupportedMediaType        = 0xCF,

        /// <summary>Internal server error occurred while performing the requested operation.</summary>
        InternalServerError         = 0xD0,

        /// <summary>The server doesn't support the requested operation.</summary>
        NotImplemented              = 0xD1,

        /// <summary>The operation can't be served due to a gateway problem.</summary>
        BadGateway                  = 0xD2,

        /// <summary>The service is not available.</summary>
        ServiceUnavailable          = 0xD3
    }
}
