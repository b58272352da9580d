// Example host: does the host's part for the plug-in with the stand-in console host. It builds the
// exchange device from its command line and runs typed commands, one a line.
using System;
using System.Linq;
using System.Windows.Forms;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;
using SyririxPlugin;

namespace HostExample
{
    static class Program
    {
        /// <summary>
        /// Printed at start, and whenever a command has too few words, names a device that isn't
        /// found or isn't recognised.
        /// </summary>
        const string Usage = "commands: refresh | begin | stop | queue | commands <station|exchange> | invoke <station|exchange> <id> [Name=value ...] | "
            + "call|answer|end|hold|monitor|unlock|lock <station> | forward <to> <station> | ptt on|off <station> | edit | quit";

        /// <summary>
        /// One plug-in and one exchange device are shared by Main, Run, Invoke and Edit; the
        /// exchange has station children only after refresh has stored them.
        /// </summary>
        static SyririxPluginDescription plugin = new SyririxPluginDescription();
        static DeviceInfo exchange = DeviceInfo.Create();

        /// <summary>
        /// Edit shows a Windows Forms dialog, which needs the main thread in a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            int port;
            // Needs the exchange address, port and master station directory number; a port that
            // isn't an integer, such as "x", also prints usage and exits.
            if (args.Length < 3 || !int.TryParse(args[1], out port))
            {
                Console.WriteLine("usage: HostExample <exchange address> <port> <master station>");
                return;
            }
            ConsoleHost host = new ConsoleHost();
            // The host is handed to the plug-in before any other plug-in call made here.
            plugin.Initialize(host);
            plugin.InitialiseQueueMonitoring(host);
            // The device type comes from the plug-in, and the settings are connection details
            // serialised by the plug-in itself, with all four monitor flags on.
            exchange.SetDeviceType(plugin.RetrieveNewDeviceType());
            exchange.SetDeviceAddress(args[0]);
            exchange.SetDeviceName("Exchange");
            exchange.SetDeviceSettings(plugin.SerializePluginObject(new IntercomConnectionDetails
            {
                IPAddress = args[0], Port = port, MasterStationDirectoryNumber = args[2],
                MonitorCalls = true, MonitorIntercomState = true, MonitorMessages = true, MonitorCustomEvents = true
            }));
            Console.WriteLine(plugin.PluginName);
            Console.WriteLine(Usage);
            string line;
            // Runs until end of input or a line that is just quit, spaces around it allowed; the
            // persisted connection is stopped afterwards.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    // Empty entries are dropped, so repeated spaces make no empty words; an
                    // exception from any command is printed and the loop goes on.
                    Run(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("failed: " + ex.Message);
                }
            }
            plugin.StopPersistedConnection(exchange.GetId());
        }

        /// <summary>
        /// The exchange, or a station by its address (1:101) or directory number (101); null if unknown
        /// </summary>
        static DeviceInfo Find(string name)
        {
            // Stations match on their full address or on the part after the colon: "101" finds
            // "1:101" but not "1:2101". Before refresh there are no children, so every station
            // name gives null.
            if (name == "exchange")
                return exchange;
            return exchange.GetChildDevices().FirstOrDefault(c => c.GetDeviceAddress() == name || c.GetDeviceAddress().EndsWith(":" + name));
        }

        static void Run(string[] w)
        {
            if (w.Length == 0)
                return;
            // The last word is the station for every per-device command except invoke; one-word
            // commands such as begin ignore the result.
            DeviceInfo device = Find(w.Last());
            switch (w[0])
            {
                case "refresh":
                    exchange.SetChildDevices(plugin.RefreshChildDevices(exchange));
                    foreach (DeviceInfo child in exchange.GetChildDevices())
                        Console.WriteLine("{0} {1}", child.GetDeviceAddress(), child.GetDeviceName());
                    return;
                case "begin":
                    plugin.BeginPersistedConnection(exchange);
                    return;
                case "stop":
                    plugin.StopPersistedConnection(exchange.GetId());
                    return;
                case "queue":
                    plugin.RequestCurrentCallQueue(exchange);
                    return;
                case "edit":
                    Edit();
                    return;
            }
            // For invoke the device is the second word, because the last word may be a Name=value
            // assignment.
            if (w.Length > 2 && w[0] == "invoke")
                device = Find(w[1]);
            // A per-device command needs a device word that was found; otherwise usage is printed.
            if (w.Length < 2 || device == null)
            {
                Console.WriteLine(Usage);
                return;
            }
            switch (w[0])
            {
                case "commands":
                    foreach (PluginCommand command in plugin.GetCommands(device))
                        Console.WriteLine("{0} {1}", command.CommandId, command.CommandText);
                    return;
                case "invoke":
                    Console.WriteLine("answer: {0}", Invoke(device, w));
                    return;
                case "call": Console.WriteLine("answer: {0}", plugin.InitialiseCall(device)); return;
                case "answer": Console.WriteLine("answer: {0}", plugin.AnswerCall(device, null)); return;
                case "end": Console.WriteLine("answer: {0}", plugin.EndCall(device, null)); return;
                case "hold": Console.WriteLine("answer: {0}", plugin.HoldCall(device, null)); return;
                case "monitor": Console.WriteLine("answer: {0}", plugin.MonitorIntercomPoint(device)); return;
                case "unlock": Console.WriteLine("answer: {0}", plugin.UnlockAssociatedDoor(device)); return;
                case "lock": Console.WriteLine("answer: {0}", plugin.LockAssociatedDoor(device)); return;
                case "forward":
                    // forward takes exactly three words: the target w[1], then the station already
                    // looked up from the last word.
                    if (w.Length == 3)
                    {
                        Console.WriteLine("answer: {0}", plugin.ForwardCall(device, w[1], null));
                        return;
                    }
                    break;
                case "ptt":
                    // The second word becomes the press flag, true only for on.
                    if (w.Length == 3 && (w[1] == "on" || w[1] == "off"))
                    {
                        Console.WriteLine("answer: {0}", plugin.SimulatePTTButtonPress(device, w[1] == "on"));
                        return;
                    }
                    break;
            }
            // Reached when forward or ptt had the wrong number of words, or when the first word
            // names no command.
            Console.WriteLine(Usage);
        }

        /// <summary>
        /// invoke &lt;device&gt; &lt;id&gt; [Name=value ...]: the command data from GetCommand with the values set
        /// </summary>
        static bool Invoke(DeviceInfo device, string[] w)
        {
            // The id must be a whole number; otherwise long.Parse throws, and Main prints the
            // failure.
            long id = long.Parse(w[2]);
            // Gets the command's data object from the plug-in; the Name=value words are then
            // written onto its public properties by reflection.
            object data = plugin.GetCommand(id, null);
            foreach (string assignment in w.Skip(3))
            {
                // Splits at the first '=' only, so a value may contain '=': "Text=a=b" sets Text
                // to "a=b".
                string[] pair = assignment.Split(new[] { '=' }, 2);
                var property = data.GetType().GetProperty(pair[0]);
                // Each text value is converted to the property's type, e.g. "Volume=5" becomes an
                // int if Volume is an int property; an unknown name leaves property null, so this
                // line throws and Main prints it.
                property.SetValue(data, Convert.ChangeType(pair[1], property.PropertyType));
            }
            // The filled data object is serialised by the plug-in before it is sent with the
            // command id.
            return plugin.InvokeCommand(device, id, plugin.SerializePluginObject(data));
        }

        /// <summary>
        /// Shows the exchange's editor; the edited settings become the device's when it closes
        /// </summary>
        static void Edit()
        {
            // The plug-in's editor type must be a Control that also implements IAttributeEditor,
            // or one of these casts throws.
            Control editor = (Control)Activator.CreateInstance(plugin.RetrieveEditorType(exchange));
            IAttributeEditor attributes = (IAttributeEditor)editor;
            // The editor gets the plug-in and the exchange's current settings before the dialog
            // opens.
            attributes.InitializeControl(plugin);
            attributes.DataSource = exchange.GetDeviceSettings();
            using (Form form = new Form { Text = "Exchange settings", Width = 420, Height = 420 })
            {
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                // ShowDialog blocks until the form closes; disposing the form then disposes the
                // editor too.
                form.ShowDialog();
            }
            // The editor's settings are taken however the dialog was closed, since there is no
            // cancel path here.
            exchange.SetDeviceSettings(attributes.DataSource);
            Console.WriteLine(exchange.GetDeviceSettings());
        }
    }
}
