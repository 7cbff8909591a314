/*
 * Gives every OBEX header one shared way to return its encoded bytes.
 */
namespace Bluetooth.Services.Obex
{
    interface IObexHeader
    {
        byte[] ToByteArray();
    }
}
