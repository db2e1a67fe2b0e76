// Stand-in for NAudio.Wasapi's device enumeration (Windows Core Audio); not the real library.
// One active capture endpoint, also the default one: "Stand-in Microphone (Stand-in Audio)". Its name starts with
// the ProductName of the NAudio.WinMM stand-in's WaveIn device 0, as callers pair the two by that prefix.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NAudio.CoreAudioApi
{
    public enum DataFlow
    {
        Capture = 1,
    }

    public enum Role
    {
        Console = 0,
    }

    public enum DeviceState
    {
        Active = 1,
    }

    public class MMDeviceEnumerator
    {
        static readonly MMDevice Microphone = new MMDevice("{0.0.1.00000000}.{stand-in-microphone}", "Stand-in Microphone (Stand-in Audio)");

        public bool HasDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            return true;
        }

        public MMDevice GetDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            return Microphone;
        }

        public MMDeviceCollection EnumerateAudioEndPoints(DataFlow dataFlow, DeviceState dwStateMask)
        {
            return new MMDeviceCollection(new[] { Microphone });
        }
    }

    public class MMDevice
    {
        internal MMDevice(string id, string friendlyName)
        {
            ID = id;
            FriendlyName = friendlyName;
        }

        public string ID { get; }

        public string FriendlyName { get; }
    }

    public class MMDeviceCollection : ReadOnlyCollection<MMDevice>
    {
        internal MMDeviceCollection(IList<MMDevice> devices) : base(devices)
        {
        }
    }
}
