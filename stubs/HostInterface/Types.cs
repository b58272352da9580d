// Stand-in for the data types of the host's plug-in SDK (the host is not on these machines).
using System;
using System.Collections.Generic;
using IR.Integriti.Integration.Interface.InterfaceTypes;

namespace IR.Integriti.Integration.Interface
{
    /// <summary>
    /// A device the host knows: an id, type, address, name, serialised settings, parent, children
    /// </summary>
    public class DeviceInfo
    {
        Guid _id;
        DeviceType _type;
        string _address;
        string _name;
        string _settings;
        DeviceInfo _parent;
        List<DeviceInfo> _children = new List<DeviceInfo>();

        /// <summary>
        /// A new device with a new id
        /// </summary>
        public static DeviceInfo Create()
        {
            return new DeviceInfo { _id = Guid.NewGuid() };
        }

        public Guid GetId() { return _id; }
        public void SetId(Guid id) { _id = id; }
        public DeviceType GetDeviceType() { return _type; }
        public void SetDeviceType(DeviceType type) { _type = type; }
        public string GetDeviceAddress() { return _address; }
        public void SetDeviceAddress(string address) { _address = address; }
        public string GetDeviceName() { return _name; }
        public void SetDeviceName(string name) { _name = name; }
        public string GetDeviceSettings() { return _settings; }
        public void SetDeviceSettings(string settings) { _settings = settings; }
        public DeviceInfo GetParent() { return _parent; }
        public void SetParent(DeviceInfo parent) { _parent = parent; }
        public List<DeviceInfo> GetChildDevices() { return _children; }

        /// <summary>
        /// Sets the children and makes this device their parent
        /// </summary>
        public void SetChildDevices(List<DeviceInfo> children)
        {
            _children = children;
            foreach (DeviceInfo child in children)
                child._parent = this;
        }
    }

    public class PluginCommand
    {
        public long CommandId { get; set; }
        public string CommandText { get; set; }
    }

    /// <summary>
    /// An event or failure the host records
    /// </summary>
    public class HostTask
    {
        public string Message { get; set; }
        public List<DeviceInfo> Devices { get; set; }
        public EventCategory Category { get; set; }
    }

    /// <summary>
    /// An entry of the host's intercom queue
    /// </summary>
    public class IntercomQueueElement
    {
        public QueueType QueueType { get; protected set; }
        public int ElementId { get; protected set; }
        public string Title { get; protected set; }
        public Guid DeviceId { get; protected set; }
        public Guid ConnectionId { get; protected set; }
        public bool RemoveEntry { get; protected set; }
        public string SourceAddress { get; protected set; }
        public string SourceName { get; protected set; }
        public string DestinationAddress { get; protected set; }
        public string DestinationName { get; protected set; }
    }

    /// <summary>
    /// A queue entry a device reports
    /// </summary>
    public class DeviceIntercomQueueElement : IntercomQueueElement
    {
        public static DeviceIntercomQueueElement Create()
        {
            return new DeviceIntercomQueueElement();
        }

        public void SetQueueType(QueueType type) { QueueType = type; }
        public void SetElementId(int id) { ElementId = id; }
        public void SetTitle(string title) { Title = title; }
        public void SetDeviceId(Guid id) { DeviceId = id; }
        public void SetConnectionId(Guid id) { ConnectionId = id; }
        public void SetRemoveEntry(bool remove) { RemoveEntry = remove; }
        public void SetSourceAddress(string address) { SourceAddress = address; }
        public void SetSourceName(string name) { SourceName = name; }
        public void SetDestinationAddress(string address) { DestinationAddress = address; }
        public void SetDestinationName(string name) { DestinationName = name; }
    }

    /// <summary>
    /// The host's licence: the request id it answers and the licensed counts
    /// </summary>
    public class FeatureBox
    {
        public int Id { get; set; }
        public int ConnectionLicenses { get; set; }
        public int DeviceLicenses { get; set; }
        public int CqritLicenses { get; set; }
        public int KeyLockerLicenses { get; set; }
    }
}
