namespace Syririx.AlphaCom.Data.State
{
    /// <summary>
    /// MSSQL
    /// InMemory
    /// </summary>
    public enum AlphaComStateStorages
    {
        /// <summary>
        /// NO_STATE_STORAGE is first, so it is the enum's default value.
        /// </summary>
        NO_STATE_STORAGE,
        IN_MEMORY,
        MSSQL,
    }

    
    /// <summary>
    /// What UpdateStation did with a station: updated a known one or added a new one
    /// </summary>
    public enum AlphaComStationStateUpdateCode
    {
        Updated = 0,
        Added = 1,
    }


    /// <summary>
    /// not_verified
    /// Sending message to SipPhone in order to display status
    /// displays status
    /// something went wrong while sending
    /// </summary>
    public enum SipPhoneState
    {
        /// <summary>
        /// NOT_VERIFIED is first, so it is the enum's default value.
        /// </summary>
        NOT_VERIFIED,
        MENU_PUSHED,
        MENU_READ,
        MENU_PUSH_ERROR,
        MENU_ERROR,
    }
}
