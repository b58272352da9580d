/*
 * Edits intercom connection settings in a property grid and converts them to and from a string.
 * Setting DataSource deserializes the string and passes it through IntercomData, which binds the
 * object to the grid. Reading DataSource first closes the grid's active editor, so the returned
 * string includes the value still being typed. IntercomConnectionDetails holds the connection,
 * monitoring and command settings, with defaults set in its constructor.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using IR.Integriti.Integration.Interface;

namespace SyririxPlugin
{
    public partial class ctlEditIntercomData : XtraUserControl, IAttributeEditor
    {

        /// <summary>
        /// The object the grid is editing; once IntercomData has been set, it is never null.
        /// </summary>
        private IntercomConnectionDetails detailsObject;
        
        public ctlEditIntercomData()
        {
            InitializeComponent();
        }

        /*
         * Satisfying interface method
         */
        public void InitializeControl(IPluginDescription description)
        {
            
        }

        public string DataSource
        {
            get { return IntegrationSerializeHelper.SerializeItem(IntercomData); }
            // The IntercomData setter does both the null handling and the grid binding for
            // deserialized data.
            set { IntercomData = IntegrationSerializeHelper.DeserializeItem<IntercomConnectionDetails>(value); }
        }

        public IntercomConnectionDetails IntercomData
        {
            set
            {
                // A null value becomes a new object with Port 61112 and event number 9535, so the
                // grid always has an object to show and the getter never returns null after a set.
                detailsObject = value ?? new IntercomConnectionDetails();
                propertyGridControl.SelectedObject = detailsObject;
            }
            get
            {
                // Closing the editor stores an unfinished cell edit in detailsObject. Without this
                // step, the most recent edit could be left out of the serialized DataSource.
                propertyGridControl.CloseEditor();
                return detailsObject;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    public class IntercomConnectionDetails
    {
        /// <summary>
        /// These two properties get non-zero defaults. The others start as null strings or false
        /// flags until they are set.
        /// </summary>
        public IntercomConnectionDetails()
        {
            Port = 61112;
            SilentMonitorCustomEventNumber = 9535;
        }

        [DisplayName("IP Address")]
        [Category("Connection")]
        [Description("The IP address of the Syririx Server")]
        public string IPAddress { get; set; }

        [Description("The port used to connect to Syririx server (61112 by default)")]
        [DisplayName("Port")]
        [Category("Connection")]
        public int Port { get; set; }

        [Description("The Directory Number of the master intercom station to be associated with the Integriti Server")]
        [Category("Connection")]
        [DisplayName("Master Station Directory Number")]
        public string MasterStationDirectoryNumber { get; set; }

        [DisplayName("Monitor Calls")]
        [Description("Select to monitor calls.")]
        [Category("Monitoring")]
        public bool MonitorCalls { get; set; }

        [Description("Select to monitor intercom state.")]
        [Category("Monitoring")]
        [DisplayName("Monitor Intercom State")]
        public bool MonitorIntercomState { get; set; }

        [Description("Select to monitor messages.")]
        [Category("Monitoring")]
        [DisplayName("Monitor Messages")]
        public bool MonitorMessages { get; set; }

        [DisplayName("Monitor Custom Events")]
        [Category("Monitoring")]
        [Description("Select to monitor custom events.")]
        public bool MonitorCustomEvents { get; set; }

        [Description("Select the custom event number associated with silent monitor. (9535 by default)")]
        [Category("Commands")]
        [DisplayName("Silent Monitor Custom Event Number")]
        public int SilentMonitorCustomEventNumber { get; set; }
    }
}
