/*
 * Decodes a CustomString body into text: ParseMessage reads one byte for every two body characters
 * and turns the bytes into a string with ISO-8859-1, where each byte becomes one character.
 */
using System;
using System.Text;

namespace Syririx.AlphaCom.AlphaNet.Messages
{
    /// <summary>
    /// Represents AlphaNet message CustomString: free text, the whole body as ISO-8859-1 bytes
    /// </summary>
    public class CustomString : ApplicationMessage
    {
        internal const short MESSAGEID = 0x0D;

        string _customAlphaNetString;

        public string CustomAlphaNetString
        {
            get { return _customAlphaNetString; }
            set { _customAlphaNetString = value; }
        }

        public override bool ParseMessage()
        {
            if (this.MessageText == null || this.MessageID != MESSAGEID)
                return false;
            this.ParseIndex = 0;
            // Integer division drops an odd last character: a body of 11 characters gives 5 bytes,
            // and an empty body gives an empty string.
            byte[] b = new byte[this.MessageText.Length / 2];
            for (int i = 0; i < b.Length; i++)
                b[i] = ParseUINT1();
            _customAlphaNetString = Encoding.GetEncoding("iso-8859-1").GetString(b);
            return true;
        }

        public override String ToString()
        {
            return "CustomString: " + _customAlphaNetString;
        }
    }
}
