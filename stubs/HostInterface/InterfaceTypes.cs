// Stand-in for the enumerations of the host's plug-in SDK (the host is not on these machines).
namespace IR.Integriti.Integration.Interface.InterfaceTypes
{
    public enum DeviceType
    {
        SyririxIDialog,
        SyririxIDialogStation,
        IESSourceDevice,
        IESTargetSourceDevice,
        VideoSourceDevice,
        VideoTargetSourceDevice,
    }

    public enum DeviceState
    {
        Connected,
        Disconnected,
        Busy,
        Calling,
        Ringing,
        Red,
    }

    public enum LoggingLevel
    {
        Normal,
        Verbose,
    }

    public enum EventCategory
    {
        General,
        Connection,
        Failure,
    }

    public enum QueueType
    {
        Normal,
        Current,
        CallRequest,
    }
}
