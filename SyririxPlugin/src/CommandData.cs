namespace SyririxPlugin
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System;


    /// <summary>
    /// BaseCommandData Documentation
    /// </summary>
    [XmlInclude(typeof(SyririxInitializeCallCommandData))]
    [XmlInclude(typeof(SyririxSimulateMKeyPressCommandData))]
    [XmlInclude(typeof(SyririxCallToStationCommandData))]
    [XmlInclude(typeof(SyririxDialCommandData))]
    [XmlInclude(typeof(SyririxSendCustomStringCommandData))]
    [XmlInclude(typeof(SyririxSendCustomParameterCommandData))]
    [XmlInclude(typeof(SyririxSetIPStationOutputCommandData))]
    [XmlInclude(typeof(SyririxCallFromStationCommandData))]
    public class BaseCommand
    {


    }

    /// <summary>
    /// SyririxInitializeCallCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Commands the Intercom system to initialize a call to be made from one master station to another
    /// 
    /// 
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxInitializeCallCommandData : BaseCommand
    {

#region Properties

        /// <summary>
        /// Station From Documentation
        ///</summary>
        /// <value>The Directory Number of the station to initialize the call from</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Station From")]
        [Description("The Directory Number of the station to initialize the call from")]
        public int StationFrom { get; set; }

        /// <summary>
        /// Station To Documentation
        ///</summary>
        /// <value>The Directory Number of the station to send the call to</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Station To")]
        [Description("The Directory Number of the station to send the call to")]
        public int StationTo { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxSimulateMKeyPressCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Simulates a press or release of the specified master's M key
    /// 
    /// 
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxSimulateMKeyPressCommandData : BaseCommand
    {
        /// <summary>
        /// SyririxSimulateMKeyPressCommandData Documentation
        ///</summary>
        ///
        /// <remarks>
        /// Setting the property values in the constructor
        /// will set the value even when the properties are
        /// deserialized at runtime
        /// </remarks>
        public SyririxSimulateMKeyPressCommandData()
        {


            // Press defaults to true, so a command whose serialized data has no Press value acts
            // as a press rather than a release.
            Press = true;
        }


#region Properties

        /// <summary>
        /// Press/Release Documentation
        ///</summary>
        /// <value>True for Press, False for Release</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Press/Release")]
        [Description("True for Press, False for Release")]
        public bool Press { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxCallToStationCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Commands the intercom station to initialize a call to the specified station
    /// 
    /// 
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxCallToStationCommandData : BaseCommand
    {

#region Properties

        /// <summary>
        /// Station From Documentation
        ///</summary>
        /// <value>The Directory Number of the station to initialize the call from</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Station From")]
        [Description("The Directory Number of the station to initialize the call from")]
        public int StationFrom { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxDialCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Simulates the dialing of a number at a master or service station
    /// 
    /// 
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxDialCommandData : BaseCommand
    {

#region Properties

        /// <summary>
        /// Digits Documentation
        ///</summary>
        /// <value>Enter the digit/s to be dialed</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Digits")]
        [Description("Enter the digit/s to be dialed")]
        public short Digits { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxSendCustomStringCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Sends an L101, L105, or W custom string with up to 5 integer fields
    /// 
    /// L101= Relay 1 Close
    /// 
    /// L105= Relay 5 Open
    /// 
    /// W1 ... W5 Parameters of 0 to 32767. Default = 0
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxSendCustomStringCommandData : BaseCommand
    {
        /// <summary>
        /// SyririxSendCustomStringCommandData Documentation
        ///</summary>
        ///
        /// <remarks>
        /// Setting the property values in the constructor
        /// will set the value even when the properties are
        /// deserialized at runtime
        /// </remarks>
        public SyririxSendCustomStringCommandData()
        {

            // Node starts at 1 rather than the byte default of 0, and a deserialized command
            // without a Node value keeps 1.
            Node = 1;
        }


#region Properties

        /// <summary>
        /// Custom String Documentation
        ///</summary>
        /// <value>Custom string in the format: L101 L105 W1 W2 W3 W4 W5</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Custom String")]
        [Description("Custom string in the format: L101 L105 W1 W2 W3 W4 W5")]
        public string CustomString { get; set; }

        /// <summary>
        /// Node Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Node")]
        public byte Node { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxSendCustomParameterCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Sends a DA custom parameter message to up to two station.
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxSendCustomParameterCommandData : BaseCommand
    {
        /// <summary>
        /// SyririxSendCustomParameterCommandData Documentation
        ///</summary>
        ///
        /// <remarks>
        /// Setting the property values in the constructor
        /// will set the value even when the properties are
        /// deserialized at runtime
        /// </remarks>
        public SyririxSendCustomParameterCommandData()
        {

            // Node starts at 1 rather than 0, matching the custom string command, and a
            // deserialized command without a Node value keeps 1.
            Node = 1;
        }


#region Properties

        /// <summary>
        /// Node Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Node")]
        public byte Node { get; set; }

        /// <summary>
        /// Directory Number 1 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Directory Number 1")]
        public string DirNo1 { get; set; }

        /// <summary>
        /// Directory Number 2 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Directory Number 2")]
        public string DirNo2 { get; set; }

        /// <summary>
        /// Parameter 1 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Parameter 1")]
        public short Par1 { get; set; }

        /// <summary>
        /// Parameter 2 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Parameter 2")]
        public short Par2 { get; set; }

        /// <summary>
        /// Parameter 3 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Parameter 3")]
        public short Par3 { get; set; }

        /// <summary>
        /// Parameter 4 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Parameter 4")]
        public short Par4 { get; set; }

        /// <summary>
        /// Parameter 5 Documentation
        ///</summary>
        /// <returns>The value of the field</returns>
        [DisplayName("Parameter 5")]
        public short Par5 { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxSetIPStationOutputCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Changes the state of the specified output on the AlphaCom IP Station
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxSetIPStationOutputCommandData : BaseCommand
    {

#region Properties

        /// <summary>
        /// Output Number Documentation
        ///</summary>
        /// <value>Select the number of the output to have its state changed</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Output Number")]
        [Description("Select the number of the output to have its state changed")]
        public byte OutputNumber { get; set; }

        /// <summary>
        /// State Documentation
        ///</summary>
        /// <value>Select the state to set the output to: (1 = On, 0 = Off)</value>
        /// <returns>The value of the field</returns>
        [DisplayName("State")]
        [Description("Select the state to set the output to: (1 = On, 0 = Off)")]
        public byte State { get; set; }


#endregion

    }

    /// <summary>
    /// SyririxCallFromStationCommandData Documentation
    /// </summary>
    /// <remarks>
    /// 
    /// Plugin Category: CommandData
    /// Commands a Master station to call another Master or Service station
    /// 
    /// </remarks>
    [Serializable()]
    public class SyririxCallFromStationCommandData : BaseCommand
    {

#region Properties

        /// <summary>
        /// Station To Documentation
        ///</summary>
        /// <value>The Directory Number of the station to send the call to</value>
        /// <returns>The value of the field</returns>
        [DisplayName("Station To")]
        [Description("The Directory Number of the station to send the call to")]
        public int StationTo { get; set; }


#endregion

    }
}
