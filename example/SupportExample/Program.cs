// Example for the support library: an EasyCrypto round trip, the product version of this program,
// and the licence checks against the stand-in host, which has no licence.
using System;
using System.Reflection;
using Integration.Common;
using IR.Integration.Common;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;

namespace SupportExample
{
    static class Program
    {
        static void Main(string[] args)
        {
            Guid secret;
            if (args.Length < 2 || !Guid.TryParse(args[0], out secret))
            {
                Console.WriteLine("usage: SupportExample <secret guid> <text>");
                return;
            }
            EasyCrypto crypto = new EasyCrypto(secret);
            string cipher = crypto.Encrypt(args[1]);
            string plain;
            bool ok = crypto.Decrypt(cipher, out plain);
            Console.WriteLine("encrypted: {0}", cipher);
            Console.WriteLine("decrypted: {0} ({1})", plain, ok ? "ok" : "failed");
            Console.WriteLine("product version: {0}", Utils.GetProductVersionString(Assembly.GetExecutingAssembly().Location));

            ConsoleHost host = new ConsoleHost();
            DeviceInfo video = DeviceInfo.Create();
            video.SetDeviceType(DeviceType.VideoSourceDevice);
            Check("CQRiT licence", () => Utils.EnsureCQRiTLicenseAvailable(host));
            Check("key locker licence", () => Utils.EnsureKeyLockerLicenseAvailable(host));
            Check("video device connection", () => Utils.EnsurePersistedConnectionAllowed(host, video));
        }

        static void Check(string name, Action check)
        {
            try
            {
                check();
                Console.WriteLine("{0}: allowed", name);
            }
            catch (Exception ex)
            {
                // The refusal texts are hidden strings, so the refusal shows where they are read.
                Console.WriteLine("{0}: refused ({1}: {2})", name, ex.GetType().Name, ex.Message);
            }
        }
    }
}
