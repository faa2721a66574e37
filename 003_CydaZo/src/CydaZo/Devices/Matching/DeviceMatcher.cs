/*
 * Finds devices that fit a DeviceQuery. The query is turned into a list of predicates, one for
 * each identifier it carries, and every available device from the repository is tested against all
 * of them. GetAllMatchingDevices streams full matches, and GetMatchingDevice materialises them and
 * requires exactly one. A device that fits only some predicates counts as a partial match; if
 * partial matches occur with no full match, the query is treated as self-contradictory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Matching;
using GNAudio.DeviceApis.FirmwareUpdate.Facade.Validation;
using GNAudio.DeviceApis.FirmwareUpdate.Preconditions;
using Microsoft.Extensions.Logging;

namespace CydaZo.Devices.Matching
{
    public class DeviceMatcher : IDeviceMatcher
    {
        private readonly ILogger logger;
        private readonly IMatchingDeviceRepository repository;

        public DeviceMatcher(ILogger logger, IMatchingDeviceRepository repository)
        {
            this.logger = logger;
            this.repository = repository;
        }

        /// <summary>
        /// Returns the <see cref="MatchingDevice"/> matching the provided query parameters. Throws if not exactly one device corresponds.
        /// </summary>
        public MatchingDevice GetMatchingDevice(DeviceQuery query)
        {
            // ToList runs the lazy iterator to the end, so the conflict exception raised after the
            // loop also surfaces here.
            var queryResult = GetAllMatchingDevices(query).ToList();

            if (queryResult.Count == 0)
            {
                // Nothing matched the device settings
                throw new NoMatchingDeviceException();
            }

            if (queryResult.Count > 1)
            {
                throw new AmbiguousDeviceIdentificationException();
            }

            var device = queryResult.Single();
            logger.LogDebug($"Matched {device.GetType().Name} '{device.Name}' with " +
                            $"VID={device.VendorId} and PID={device.ProductId}");

            return device;
        }

        /// <summary>
        /// Returns all <see cref="MatchingDevice"/> that matches the provided parameters.
        /// </summary>
        public IEnumerable<MatchingDevice> GetAllMatchingDevices(DeviceQuery query)
        {
            // Because the method is an iterator, nothing here runs, not even the repository query,
            // until the caller starts enumerating.
            var devices = repository.GetAvailableDevices();
            var matchers = GetMatchers(query);

            var foundPartialMatch = false;
            var foundMatch = false;
            foreach (var device in devices)
            {
                // If the query carries no identifiers, matchers is empty and All is true for every
                // device, so every available device is returned.
                var matchResults = matchers.Select(matcher => matcher(device)).ToArray();
                if (matchResults.All(isMatch => isMatch))
                {
                    foundMatch = true;
                    yield return device;
                }
                else if (matchResults.Any(isMatch => isMatch))
                {
                    // A recoverable device is yielded on a partial match as well, and it still
                    // sets the partial flag.
                    if (device is RecoverableMatchingDevice)
                    {
                        foundMatch = true;
                        yield return device;
                    }

                    foundPartialMatch = true;
                }
            }

            // This is raised only once the whole sequence has been enumerated; a caller that stops
            // early, for example with First, never sees it.
            if (!foundMatch & foundPartialMatch)
            {
                throw new DeviceMatchingException(
                    "The provided device identification parameters are in conflict with each other.");
            }
        }

        private List<Func<MatchingDevice, bool>> GetMatchers(DeviceQuery query)
        {
            var settings = query.GetIdentifier();
            var matchers = new List<Func<MatchingDevice, bool>>();
            settings.SerialNumber.WhenSome(serialNumber =>
            {
                if (serialNumber != GNAudio.DeviceApis.UsbDeviceInformation.SerialNumber.Invalid)
                {
                    // The query serial must start with the device's serial, so a longer query
                    // serial still matches a device reporting only a prefix of it. An Invalid
                    // serial adds no predicate.
                    matchers.Add(device => serialNumber.StartsWith(device.SerialNumber));
                }
            });

            if (settings.ProductIds.Any())
            {
                // Several product ids act as alternatives: one matching pid is enough.
                matchers.Add(device =>
                    settings.ProductIds.Any(pid => device.Matches(pid)));
            }

            settings.DeviceInstanceId.WhenSome(instanceId =>
            {
                matchers.Add(device => device.Matches(instanceId));
            });

            if (settings.DfuProductIds.Any())
            {
                matchers.Add(device =>
                    settings.DfuProductIds.Any(pid => device.MatchesDfuPid(pid)));
            }

            return matchers;
        }
    }
}
