namespace Bluetooth.Services.Obex
{
    /// <summary>Defines the states that the OBEX server can be in.</summary>
    internal enum ObexServiceStates : byte
    {
        /// <summary>Uninitialized state.</summary>
        None            = 0x00,
        
        /// <summary>Obex connection state.</summary>
        Connect         = 0x01,

        /// <summary>An Obex GET transaction is in progress.</summary>
        Get             = 0x02,

        /// <summary>Start of an Obex PUT transaction.</summary>
        FirstPut        = 0x03,

        /// <summary>Awaiting next packet of a multi-packet Obex PUT.</summary>
        IntermediatePut = 0x04,

        /// <summary>Last chunk of an Obex PUT.</summary>
        LastPut         = 0x05,

        /// <summary>Disconnect state.</summary>
        Disconnect      = 0x06,

        /// <summary>Abort state.</summary>
        Abort           = 0x07
    }
}
