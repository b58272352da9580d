using System;
using System.Diagnostics;
using System.Security.Cryptography;
using IR.Integriti.Integration.Interface;
using IR.Integriti.Integration.Interface.InterfaceTypes;
using Support;

namespace Integration.Common
{
	public static class Utils
	{
		public static FeatureBox RetrieveFeatureBox(IHostInterface hostInterface)
		{
			byte[] randBytes = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(randBytes);
			}
			int randNum = BitConverter.ToInt32(randBytes, 0) & int.MaxValue;
			string gprResultJSON = FeatureBoxFetcher.Invoke(hostInterface, randNum);
			if (gprResultJSON == null)
			{
				return EmptyFeatureBoxFactory.Invoke();
			}
			string value;
			bool flag = Decryptor.Invoke(CryptoKeyFactory.Invoke(new Guid(StringTable.ReadString(117))), gprResultJSON, out value, StringTable.ReadString(190), null);
			if (!flag)
			{
				return EmptyFeatureBoxFactory.Invoke();
			}
			FeatureBox featureBox = IntegrationSerializeHelper.DeserializeItem<FeatureBox>(value);
			if (featureBox != null && FeatureBoxIdReader.Invoke(featureBox) == randNum)
			{
				return featureBox;
			}
			return EmptyFeatureBoxFactory.Invoke();
		}

		public static void EnsurePersistedConnectionAllowed(IHostInterface hostInterface, DeviceInfo device)
		{
			FeatureBox featureBox = FeatureBoxProvider.Invoke(hostInterface);
			if (DeviceTypeReader.Invoke(device) == DeviceType.IESSourceDevice || DeviceTypeReader.Invoke(device) == DeviceType.IESTargetSourceDevice)
			{
				if (ConnectionLicenseCounter.Invoke(featureBox) <= 0)
				{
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
