using System.IO;
using UnityEngine;

public static class DiskUtil
{
	/// <summary>
	/// Deletes every file under the temporary cache folder (downloaded table, terrain, log); saved
	/// games live elsewhere and are kept.
	/// </summary>
	public static void CleanAllFiles()
	{
		string path = Application.temporaryCachePath;
		if (!Directory.Exists(path))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
		{
			File.Delete(file);
		}
	}
}
