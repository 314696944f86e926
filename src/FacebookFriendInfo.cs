/*
 * A plain data shape for one friend entry, with nested types for the picture URL and each device's
 * OS.
 */
using UnityEngine;

public class FacebookFriendInfo {
	public class PictureData
	{
		public string url;
	}
	
	public class PictureInfo
	{
		public PictureData data;
	}
	
	public class Device
	{
		public string os;
	}
	
	public string id;
	public string name;
	public bool installed;
	public PictureInfo picture;
	public Device[] devices;
}
