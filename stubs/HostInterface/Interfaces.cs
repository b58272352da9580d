// Stand-in for the interfaces of the host's plug-in SDK (the host is not on these machines): the
// ones a plug-in implements, with the members the Syririx plug-in has for each, and the host's own.
using System;
using System.Collections.Generic;
using IR.Integriti.Integration.Interface.InterfaceTypes;

namespace IR.Integriti.Integration.Interface
{
    public interface IPluginDescription
    {
        Guid PluginId { get; }
        string PluginName { get; }
        void Initialize(IHostInterface hostInterface);
        DeviceType RetrieveNewDeviceType();
        void Unload();
        Type RetrieveEditorType(DeviceInfo context);
        string SerializePluginObject(object data);
        IDeviceConnection CreateDeviceConnection(DeviceInfo cameraInfo);
        Type RetrieveDeviceConnectionType(DeviceInfo deviceInfo);
    }

    public interface IHasChildDevices
    {
        List<DeviceInfo> RefreshChildDevices(DeviceInfo parentInfo);
    }

    public interface IHasIntercomQueue
    {
        void InitialiseQueueMonitoring(IIntercomInterface intercomInterface);
        void RequestCurrentCallQueue(DeviceInfo device);
    }

    public interface IPersistedConnection
    {
        void BeginPersistedConnection(DeviceInfo device);
        void StopPersistedConnection(Guid deviceId);
    }

    public interface ICommandProvider
    {
        Type RetrieveCommandEditorType(long commandId);
        List<PluginCommand> GetCommands(DeviceInfo device);
        object GetCommand(long commandId, string serializedCommandData);
        bool InvokeCommand(DeviceInfo deviceInfo, long commandId, string serializedCommandData);
    }

    public interface ICallCommandProvider
    {
        bool InitialiseCall(DeviceInfo device);
        bool AnswerCall(DeviceInfo device, object callId);
        bool EndCall(DeviceInfo device, object callId);
    }

    public interface IAdvancedCallCommandProvider : ICallCommandProvider
    {
        bool HoldCall(DeviceInfo device, object callId);
        bool ForwardCall(DeviceInfo device, string forwardTo, object callId);
        bool MonitorIntercomPoint(DeviceInfo device);
    }

    public interface IIntercomDoorCommandProvider
    {
        bool UnlockAssociatedDoor(DeviceInfo device);
        bool LockAssociatedDoor(DeviceInfo device);
    }

    public interface IIntercomButtonSimulationCommandProvider
    {
        bool SimulatePTTButtonPress(DeviceInfo device, bool state);
    }

    /// <summary>
    /// A settings editor the host shows for a device; DataSource is the serialised settings
    /// </summary>
    public interface IAttributeEditor
    {
        void InitializeControl(IPluginDescription description);
        string DataSource { get; set; }
    }

    public interface IDeviceConnection
    {
    }

    /// <summary>
    /// What the host offers a plug-in
    /// </summary>
    public interface IHostInterface
    {
        void LogMessage(LoggingLevel level, string message);
        HostTask CreateFailureTask(string message, List<DeviceInfo> devices, EventCategory category);
        void DispatchTask(HostTask task);
        void ReportDeviceState(Guid deviceId, DeviceState state, string text);

        /// <summary>
        /// The host's licence (feature box), encrypted and tagged with the request id; null when none
        /// </summary>
        string GetFeatureBox(int requestId);
    }

    /// <summary>
    /// The host's intercom queue
    /// </summary>
    public interface IIntercomInterface
    {
        void RefreshIntercomQueue(Guid deviceId, List<IntercomQueueElement> elements);
    }
}
