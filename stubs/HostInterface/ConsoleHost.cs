// Stand-in for the host program (not on these machines): prints each call a plug-in makes. It has
// no licence, so it answers every feature box request with none.
using System;
using System.Collections.Generic;
using IR.Integriti.Integration.Interface.InterfaceTypes;

namespace IR.Integriti.Integration.Interface
{
    public class ConsoleHost : IHostInterface, IIntercomInterface
    {
        public void LogMessage(LoggingLevel level, string message)
        {
            Console.WriteLine("[host] log {0}: {1}", level, message);
        }

        public HostTask CreateFailureTask(string message, List<DeviceInfo> devices, EventCategory category)
        {
            return new HostTask { Message = message, Devices = devices, Category = category };
        }

        public void DispatchTask(HostTask task)
        {
            Console.WriteLine("[host] event {0}: {1}", task.Category, task.Message);
        }

        public void ReportDeviceState(Guid deviceId, DeviceState state, string text)
        {
            Console.WriteLine("[host] device {0}: {1} {2}", deviceId, state, text);
        }

        public string GetFeatureBox(int requestId)
        {
            Console.WriteLine("[host] feature box {0}: none", requestId);
            return null;
        }

        public void RefreshIntercomQueue(Guid deviceId, List<IntercomQueueElement> elements)
        {
            foreach (IntercomQueueElement e in elements)
                Console.WriteLine("[host] queue of {0}: {1} {2} {3} {4} -> {5} {6}", deviceId, e.RemoveEntry ? "removed" : "added",
                    e.QueueType, e.ElementId, e.SourceAddress, e.DestinationAddress, e.Title);
        }
    }
}
