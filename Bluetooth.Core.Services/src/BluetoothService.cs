/*
 * Finds paired devices that offer the OBEX Object Push service over RFCOMM and reports the outcome
 * only through events, not through the returned task. SearchForPairedDevicesAsync queries device
 * information for that service and opens each match to read its host name, service name and
 * maximum protection level. It wraps these, with the display name, in BluetoothDevice objects and
 * hands the list to SearchForPairedDevicesSucceeded. Empty results and exceptions outside the
 * per-device step raise SearchForPairedDevicesFailed with a reason. Handlers must be attached to
 * the shared instance from GetDefault before the search starts, because events raised with no
 * subscriber are dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Rfcomm;
using Windows.Devices.Enumeration;
using Windows.Storage.Streams;

namespace Bluetooth.Core.Services
{
    public class BluetoothService
    {
        const UInt32 SERVICE_VERSION_ATTRIBUTE_ID = 0x0300;
        const byte SERVICE_VERSION_ATTRIBUTE_TYPE = 0x0A;    // UINT32
        const UInt32 MINIMUM_SERVICE_VERSION = 200;

        /// <summary>
        /// Shared instance created on the first GetDefault call; later calls return the same
        /// object, so all callers share its event subscribers.
        /// </summary>
        static BluetoothService _instance;
        
        /// <summary>
        /// Returns singleton instance of this class
        /// </summary>
        public static BluetoothService GetDefault()
        {
            if (_instance == null)
            {
                _instance = new BluetoothService();
            }

            return _instance;
        }
        
        /// <summary>
        /// Occurs when the Bluetooth device searching operation succeeds
        /// </summary>
        public event EventHandler<SearchForPairedDevicesSucceededEventArgs> SearchForPairedDevicesSucceeded;

        /// <summary>
        /// Occurs when the Bluetooth device searching operation fails
        /// </summary>
        public event EventHandler<SearchForPairedDevicesFailedEventArgs> SearchForPairedDevicesFailed;

        /// <summary>
        /// Paired device searching method. Both SearchForPairedDevicesSucceeded and 
        /// SearchForPairedDevicesFailed events should be registered for to be able to 
        /// get information about the operation.
        /// </summary>
        public async Task SearchForPairedDevicesAsync()
        {
            DeviceInformationCollection deviceInfoCollection;

            try
            {
                // The selector limits the query to OBEX Object Push RFCOMM service entries, so
                // each result's Id can be opened as an RfcommDeviceService below.
                deviceInfoCollection = await DeviceInformation.FindAllAsync(RfcommDeviceService.GetDeviceSelector(RfcommServiceId.ObexObjectPush));

                // Stops early with NearbyDevicesNotFound when the query finds nothing, before any
                // service is opened.
                if (deviceInfoCollection.Count.Equals(0))
                {
                    RaiseSearchForPairedDevicesFailedEvent(SearchForDeviceFailureReasons.NearbyDevicesNotFound);
                    return;
                }

                List<BluetoothDevice> nearbyDevices = new List<BluetoothDevice>();
                
                foreach (DeviceInformation deviceInfo in deviceInfoCollection)
                {
                    // A device whose service cannot be opened or read is left out of the list
                    // instead of ending the whole search.
                    try
                    {

                        RfcommDeviceService service = await RfcommDeviceService.FromIdAsync(deviceInfo.Id);

                        // The connection details are read into the BluetoothDevice before Dispose
                        // on the next line, so the device object keeps them after the service is
                        // released.
                        nearbyDevices.Add(new BluetoothDevice(service.ConnectionHostName, service.ConnectionServiceName, service.MaxProtectionLevel, deviceInfo.Name));
                        service.Dispose();
                    }
                    catch 
                    {
                    }
                }

                // Checked again because every per-device step may have failed: for example, three
                // matches that all throw leave the list empty and still report
                // NearbyDevicesNotFound.
                if (nearbyDevices.Count.Equals(0))
                {
                    RaiseSearchForPairedDevicesFailedEvent(SearchForDeviceFailureReasons.NearbyDevicesNotFound);
                    return;
                }

                RaiseSearchForPairedDevicesSucceededEvent(nearbyDevices);
            }
            catch(Exception e)
            {
                // A NullReferenceException maps to CapabilityNotDefined and any other exception
                // maps to NearbyDevicesNotFound. This includes an exception thrown by a success
                // handler, which turns a successful search into a failure event.
                if (e is NullReferenceException)
                {
                    RaiseSearchForPairedDevicesFailedEvent(SearchForDeviceFailureReasons.CapabilityNotDefined);
                }
                else
                {
                    RaiseSearchForPairedDevicesFailedEvent(SearchForDeviceFailureReasons.NearbyDevicesNotFound);
                }
            }

        }

        /// <summary>
        /// Raises SearchForPairedDevicesSucceeded event
        /// </summary>
        /// <param name="nearbyDevices">Paired devices</param>
        private void RaiseSearchForPairedDevicesSucceededEvent(List<BluetoothDevice> nearbyDevices)
        {
            // With no handler attached, the search ends silently. The list is passed as is, so
            // every handler receives the same list object.
            if (SearchForPairedDevicesSucceeded != null)
            {
                SearchForPairedDevicesSucceeded(this, new SearchForPairedDevicesSucceededEventArgs(nearbyDevices));
            }
        }

        /// <summary>
        /// Raises SearchForPairedDevicesFailed event
        /// </summary>
        /// <param name="failureReason">Failure reason of the device searching operation</param>
        private void RaiseSearchForPairedDevicesFailedEvent(SearchForDeviceFailureReasons failureReason)
        {
            // As on the success path, nothing is reported if no handler is attached.
            if (SearchForPairedDevicesFailed != null)
            {
                SearchForPairedDevicesFailed(this, new SearchForPairedDevicesFailedEventArgs(failureReason));
            }
        }
        
        /// <summary>
        /// Gets service version and controls if it supports or not
        /// </summary>
        /// <param name="service">Rf Communication service</param>
        /// <returns>Version support result</returns>
        private async Task<bool> IsCompatibleVersion(RfcommDeviceService service)
        {
            IReadOnlyDictionary<UInt32, IBuffer> attributes = await service.GetSdpRawAttributesAsync(BluetoothCacheMode.Uncached);

            IBuffer buffer = attributes[SERVICE_VERSION_ATTRIBUTE_ID];
            DataReader dataReader = DataReader.FromBuffer(buffer);

            byte firstByte = dataReader.ReadByte();
            if (firstByte == SERVICE_VERSION_ATTRIBUTE_TYPE)
            {
                UInt32 version = dataReader.ReadUInt32();
                return version >= MINIMUM_SERVICE_VERSION;
            }

            return false;
        }
    }
}
