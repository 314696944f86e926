using UnityEngine;

/// <summary>
/// Device checks read from the model string the system reports, e.g. "iPad2,1" or "iPhone3,1".
/// </summary>
public static class DeviceUtils
{
	public enum IphoneModel
	{
		NotIphone,
		iPhone4,
		Other
	}

	public static bool IsIpad
	{
		get
		{
			return SystemInfo.deviceModel.StartsWith("iPad");
		}
	}

	/// <summary>
	/// "iPhone3,x" is the iPhone 4 hardware.
	/// </summary>
	public static IphoneModel GetIphoneModel()
	{
		string model = SystemInfo.deviceModel;
		if (!model.StartsWith("iPhone"))
		{
			return IphoneModel.NotIphone;
		}
		return model.StartsWith("iPhone3,") ? IphoneModel.iPhone4 : IphoneModel.Other;
	}
}
