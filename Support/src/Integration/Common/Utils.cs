/*
 * Fetches a license FeatureBox from the host and gates features on its counters.
 * RetrieveFeatureBox sends a random request id and decrypts the reply with EasyCrypto, using a
 * secret and key from the string table. It then deserializes the reply and keeps it only if its Id
 * echoes the request. Any failure gives a new default FeatureBox. Each Ensure method fetches a
 * fresh box per call and throws when its count is zero or less.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;
using IR.Integration.Common;
using Support;

namespace Integration.Common
{
	public static class Utils
	{
		private delegate bool DecryptHandler(EasyCrypto crypto, string src, out string result, string key, string iv);

		private static readonly Func<IHostInterface, int, string> FeatureBoxFetcher = (host, requestId) => host.GetFeatureBox(requestId);

		private static readonly Func<FeatureBox> EmptyFeatureBoxFactory = () => new FeatureBox();

		private static readonly Func<Guid, EasyCrypto> CryptoKeyFactory = secret => new EasyCrypto(secret);

		private static readonly DecryptHandler Decryptor = (EasyCrypto crypto, string src, out string result, string key, string iv) => crypto.Decrypt(src, out result, key, iv);

		private static readonly Func<FeatureBox, int> FeatureBoxIdReader = featureBox => featureBox.Id;

		private static readonly Func<IHostInterface, FeatureBox> FeatureBoxProvider = RetrieveFeatureBox;

		private static readonly Func<DeviceInfo, DeviceType> DeviceTypeReader = device => device.GetDeviceType();

		private static readonly Func<DeviceInfo, Guid> DeviceIdReader = device => device.GetId();

		private static readonly Action<IHostInterface, Guid, DeviceState, string> DeviceStateWriter = (host, deviceId, state, text) => host.ReportDeviceState(deviceId, state, text);

		private static readonly Func<FeatureBox, int> ConnectionLicenseCounter = featureBox => featureBox.ConnectionLicenses;

		private static readonly Func<FeatureBox, int> DeviceLicenseCounter = featureBox => featureBox.DeviceLicenses;

		private static readonly Func<FeatureBox, int> CqritLicenseCounter = featureBox => featureBox.CqritLicenses;

		private static readonly Func<FeatureBox, int> KeyLockerLicenseCounter = featureBox => featureBox.KeyLockerLicenses;

		public static FeatureBox RetrieveFeatureBox(IHostInterface hostInterface)
		{
			byte[] randBytes = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(randBytes);
			}
			// Masking the sign bit keeps the id non-negative; e.g. bytes reading as -5
			// (0xFFFFFFFB) become 0x7FFFFFFB = 2147483643.
			int randNum = BitConverter.ToInt32(randBytes, 0) & int.MaxValue;
			string gprResultJSON = FeatureBoxFetcher.Invoke(hostInterface, randNum);
			if (gprResultJSON == null)
			{
				return EmptyFeatureBoxFactory.Invoke();
			}
			string value;
			// iv is null, so the AES IV is this secret GUID's bytes.
			bool flag = Decryptor.Invoke(CryptoKeyFactory.Invoke(new Guid(StringTable.ReadString(117))), gprResultJSON, out value, StringTable.ReadString(190), null);
			if (!flag)
			{
				return EmptyFeatureBoxFactory.Invoke();
			}
			FeatureBox featureBox = IntegrationSerializeHelper.DeserializeItem<FeatureBox>(value);
			// The Id must equal the request id, so a reply made for another request is rejected.
			if (featureBox != null && FeatureBoxIdReader.Invoke(featureBox) == randNum)
			{
				return featureBox;
			}
			return EmptyFeatureBoxFactory.Invoke();
		}

		/// <summary>
		/// Only IES and video source or target-source types are checked; other types return without
		/// a check, though the box is still fetched.
		/// </summary>
		public static void EnsurePersistedConnectionAllowed(IHostInterface hostInterface, DeviceInfo device)
		{
			FeatureBox featureBox = FeatureBoxProvider.Invoke(hostInterface);
			if (DeviceTypeReader.Invoke(device) == DeviceType.IESSourceDevice || DeviceTypeReader.Invoke(device) == DeviceType.IESTargetSourceDevice)
			{
				if (ConnectionLicenseCounter.Invoke(featureBox) <= 0)
				{
					// The device is reported Red before throwing so the host shows the state even
					// though the caller only gets an exception.
					DeviceStateWriter.Invoke(hostInterface, DeviceIdReader.Invoke(device), IR.Integriti.Integration.Interface.InterfaceTypes.DeviceState.Red, StringTable.ReadString(209));
					throw new Exception(StringTable.ReadString(290));
				}
			}
			else if (DeviceTypeReader.Invoke(device) == DeviceType.VideoSourceDevice || DeviceTypeReader.Invoke(device) == DeviceType.VideoTargetSourceDevice)
			{
				if (DeviceLicenseCounter.Invoke(featureBox) <= 0)
				{
					DeviceStateWriter.Invoke(hostInterface, DeviceIdReader.Invoke(device), IR.Integriti.Integration.Interface.InterfaceTypes.DeviceState.Red, StringTable.ReadString(361));
					throw new Exception(StringTable.ReadString(448));
				}
			}
		}

		public static void EnsureCQRiTLicenseAvailable(IHostInterface hostInterface)
		{
			FeatureBox featureBox = FeatureBoxProvider.Invoke(hostInterface);
			if (CqritLicenseCounter.Invoke(featureBox) <= 0)
			{
				throw new Exception(StringTable.ReadString(523));
			}
		}

		public static void EnsureKeyLockerLicenseAvailable(IHostInterface hostInterface)
		{
			FeatureBox featureBox = FeatureBoxProvider.Invoke(hostInterface);
			if (KeyLockerLicenseCounter.Invoke(featureBox) <= 0)
			{
				throw new Exception(StringTable.ReadString(590));
			}
		}

		/// <summary>
		/// A missing file or null ProductVersion lands in the catch, and "0.0" from a default
		/// Version is returned.
		/// </summary>
		public static string GetProductVersionString(string assemblyLocation)
		{
			try
			{
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(assemblyLocation);
				return versionInfo.ProductVersion.ToString();
			}
			catch
			{
			}
			Version version = new Version();
			return version.ToString();
		}
	}
}
