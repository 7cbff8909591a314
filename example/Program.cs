// Finds the paired devices and pushes the given files to the first one.
// Usage: example [--folder NAME] [FILE...]
using System;
using System.Collections.Generic;
using System.IO;
using Bluetooth.Core.Services;
using Bluetooth.Services.Obex;

// Each argument other than --folder and the name after it is taken as a file path; a later
// --folder replaces an earlier one.
string folder = null;
List<string> files = new List<string>();
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--folder")
    {
        folder = args[++i];
    }
    else
    {
        files.Add(args[i]);
    }
}

BluetoothService bluetooth = BluetoothService.GetDefault();
List<BluetoothDevice> devices = null;
// The search reports only through events, so devices is still null after the await unless the
// succeeded handler ran.
bluetooth.SearchForPairedDevicesSucceeded += (sender, e) => devices = e.PairedDevices;
bluetooth.SearchForPairedDevicesFailed += (sender, e) => Console.WriteLine("search failed: {0}", e.FailureReason);
await bluetooth.SearchForPairedDevicesAsync();
if (devices == null)
{
    return 1;
}

foreach (BluetoothDevice device in devices)
{
    Console.WriteLine("{0}: host {1}, service {2}, protection {3}", device.FriendlyName, device.DeviceHost.RawName, device.ServiceName, device.ProtectionLevel);
}
// With no files given, the program only lists the devices and exits with 0.
if (files.Count == 0)
{
    return 0;
}

ObexService obex = new ObexService(devices[0]);
// ObexService reports failures through events instead of throwing, so this flag is the only way
// the program learns that a step failed.
bool failed = false;
obex.ConnectionFailed += (sender, e) => { failed = true; Console.WriteLine("connection failed: {0}", e.ExceptionObject.Message); };
obex.DataTransferFailed += (sender, e) => { failed = true; Console.WriteLine("transfer failed: {0}", e.ExceptionObject.Message); };
obex.DataTransferProgressed += (sender, e) => Console.WriteLine("  {0:0}% ({1} bytes)", e.TransferInPercentage, e.TransferInBytes);

await obex.ConnectAsync();
if (failed)
{
    return 1;
}
if (folder != null)
{
    await obex.SetPathAsync(folder);
}
// A failed file does not stop the loop: SendFileAsync puts the service back in its connected
// state, so the next file can still go.
foreach (string file in files)
{
    Console.WriteLine("sending {0}", file);
    await obex.SendFileAsync(Path.GetFileName(file), File.ReadAllBytes(file));
}
await obex.DisconnectAsync();
return failed ? 1 : 0;
