/*
 * Tests EasyCrypto and the Utils helpers. EasyCrypto must decrypt what it encrypted, and it must
 * return false rather than a result for a wrong key or altered ciphertext. With a ConsoleHost the
 * licence checks throw, except for the persisted connection on an exchange device, and the feature
 * box holds no licences. A missing file gives the version "0.0".
 */
using System;
using Integration.Common;
using IR.Integration.Common;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;
using Xunit;

namespace Tests
{
    public class SupportTests
    {
        /// <summary>
        /// This fixed Guid keys the EasyCrypto instance used for the round trip.
        /// </summary>
        static readonly Guid Secret = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");

        [Fact]
        public void EasyCryptoRoundTripAndItsFailures()
        {
            EasyCrypto crypto = new EasyCrypto(Secret);
            string cipher = crypto.Encrypt("hello intercom");
            string plain;
            Assert.True(crypto.Decrypt(cipher, out plain));
            Assert.Equal("hello intercom", plain);
            // The overloads with an explicit key and IV must also round-trip.
            Assert.True(crypto.Decrypt(crypto.Encrypt("x", "key", "iv"), out plain, "key", "iv"));
            Assert.Equal("x", plain);

            // A different key string or a different Guid must fail. So must a single bit flipped
            // 20 bytes from the end of the ciphertext.
            Assert.False(crypto.Decrypt(cipher, out plain, "other key"));
            Assert.False(new EasyCrypto(Guid.NewGuid()).Decrypt(cipher, out plain));
            byte[] changed = Convert.FromBase64String(cipher);
            changed[changed.Length - 20] ^= 1;
            Assert.False(crypto.Decrypt(Convert.ToBase64String(changed), out plain));
        }

        [Fact]
        public void LicenceChecksRefuseWithTheStandInHost()
        {
            ConsoleHost host = new ConsoleHost();
            Assert.ThrowsAny<Exception>(() => Utils.EnsureCQRiTLicenseAvailable(host));
            Assert.ThrowsAny<Exception>(() => Utils.EnsureKeyLockerLicenseAvailable(host));
            foreach (DeviceType type in new[] { DeviceType.IESSourceDevice, DeviceType.VideoTargetSourceDevice })
            {
                DeviceInfo device = DeviceInfo.Create();
                device.SetDeviceType(type);
                Assert.ThrowsAny<Exception>(() => Utils.EnsurePersistedConnectionAllowed(host, device));
            }
            DeviceInfo exchange = DeviceInfo.Create();
            exchange.SetDeviceType(DeviceType.SyririxIDialog);
            // The exchange device type passes where the two other types throw.
            Utils.EnsurePersistedConnectionAllowed(host, exchange);
            FeatureBox box = Utils.RetrieveFeatureBox(host);
            Assert.Equal(0, box.ConnectionLicenses + box.DeviceLicenses + box.CqritLicenses + box.KeyLockerLicenses);
        }

        [Fact]
        public void ProductVersionOfAMissingFile()
        {
            Assert.Equal("0.0", Utils.GetProductVersionString("/no/such/file.dll"));
        }
    }
}
