/*
 * Serialized list of prefab paths; GetPrefabInstance loads one from the loaded asset bundle and
 * instantiates it.
 */
using UnityEngine;


public class PrefabList : ScriptableObject
{
    [SerializeField]
    string[] prefabs;

    public int Lenght
    {
        get { return prefabs.Length; }
    }

    public GameObject GetPrefabInstance( int index )
    {
        if (index >= 0 && index < prefabs.Length)
        {
            string destType = System.IO.Path.GetExtension(prefabs[index]);
            if (!string.IsNullOrEmpty(prefabs[index]))
            {
                // The extension is stripped before loading, so "Units/Orc.prefab" becomes
                // "Units/Orc"; out-of-range or empty entries return null.
                string resourceName = prefabs[index].Substring(0, prefabs[index].Length - destType.Length);
                GameObject prefab = AssetBundleManager.Instance.LoadedBundle.Load(resourceName, typeof(GameObject)) as GameObject;
                GameObject instance = Instantiate(prefab) as GameObject;
                return instance;
            }
        }
        return null;
    }
}
