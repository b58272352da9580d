namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message QElementAdded: a mail was added to a station's queue
    /// </summary>
    public class QElementAdded : ExtMail
    {
        internal const short MESSAGEID = 0x0A;

        public override bool ParseMessage()
        {
            return this.MessageID == MESSAGEID && base.ParseMessage();
        }
    }
}
