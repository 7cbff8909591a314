/*
 * Tests the paired-device search of the BluetoothService instance from GetDefault by feeding it a
 * device list through the BLUETOOTH_DEVICES environment variable and capturing which of its two
 * events fires. SearchAsync sets the variable, attaches handlers, awaits the search, then detaches
 * them and returns both captured results.
 */
using System;
using System.Threading.Tasks;
using Bluetooth.Core.Services;
using Xunit;

// Every test sets BLUETOOTH_DEVICES, which the search reads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bluetooth.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// Lists the given devices in BLUETOOTH_DEVICES and searches through the singleton service.
        /// </summary>
        internal static async Task<(SearchForPairedDevicesSucceededEventArgs, SearchForPairedDevicesFailedEventArgs)> SearchAsync(string devices)
        {
            Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES", devices);
            SearchForPairedDevicesSucceededEventArgs succeeded = null;
            SearchForPairedDevicesFailedEventArgs failed = null;
            // Each handler keeps the args it was given, so the event that is not raised leaves its
            // slot null.
            EventHandler<SearchForPairedDevicesSucceededEventArgs> onSucceeded = (sender, e) => succeeded = e;
            EventHandler<SearchForPairedDevicesFailedEventArgs> onFailed = (sender, e) => failed = e;

            BluetoothService service = BluetoothService.GetDefault();
            service.SearchForPairedDevicesSucceeded += onSucceeded;
            service.SearchForPairedDevicesFailed += onFailed;
            await service.SearchForPairedDevicesAsync();
            // Detaching keeps these handlers from capturing events of later searches on the same
            // instance.
            service.SearchForPairedDevicesSucceeded -= onSucceeded;
            service.SearchForPairedDevicesFailed -= onFailed;
            return (succeeded, failed);
        }

        [Fact]
        public async Task FindsThePairedDevicesAndSkipsAnEntryWithoutPort()
        {
            // The Broken entry has a host but no port, and only Phone and Tablet are expected in
            // order, each port showing up as ServiceName.
            var (succeeded, failed) = await SearchAsync("Phone=127.0.0.1:6001;Broken=127.0.0.1;Tablet=localhost:6002");

            Assert.Null(failed);
            Assert.Collection(succeeded.PairedDevices,
                phone => Assert.Equal(("Phone", "127.0.0.1", "6001"), (phone.FriendlyName, phone.DeviceHost.RawName, phone.ServiceName)),
                tablet => Assert.Equal(("Tablet", "localhost", "6002"), (tablet.FriendlyName, tablet.DeviceHost.RawName, tablet.ServiceName)));
        }

        /// <summary>
        /// Neither an empty list nor an entry with a non-numeric port may produce a success event.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("Broken=127.0.0.1:port")]
        public async Task FailsWithNearbyDevicesNotFoundWhenNoDeviceOpens(string devices)
        {
            var (succeeded, failed) = await SearchAsync(devices);

            Assert.Null(succeeded);
            Assert.Equal(SearchForDeviceFailureReasons.NearbyDevicesNotFound, failed.FailureReason);
        }
    }
}
