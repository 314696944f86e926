/*
 * Keeps typed key-value settings in three in-memory dictionaries that are loaded from a save file
 * under the persistent data path on first access. Changes are written back only by Save or Wipe.
 * Each getter, setter and delete calls PrepareDictionaries first, so the first access of any kind
 * triggers ReadFile. Reading falls back to a backup when the main file is missing or cannot be
 * parsed. Writing fills the backup first and then replaces the main file through a temporary copy.
 * Storage availability comes from SDCardChecker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public static class ValteRixPlayerPrefs
{
    /// <summary>
    /// Decode XORs byte i with secret[i % secret.Length]; with these ten entries, byte 12 uses
    /// secret[2].
    /// </summary>
    static byte[] secret = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A }; // placeholder key

    /// <summary>
    /// Null means not loaded yet, which is what PrepareDictionaries tests. Each type has its own
    /// store, so one key can hold an int and a string at the same time.
    /// </summary>
    static Dictionary<string, int> integers = null;
    static Dictionary<string, float> floats = null;
    static Dictionary<string, string> strings = null;

    /// <summary>
    /// Set by ReadFile when storage was unavailable and the dictionaries started empty. The next
    /// write then merges the stored file back in instead of overwriting it with only the new
    /// values.
    /// </summary>
    static bool storageUnavailableAtLoad = false;

    static string _saveFilePath = null;
    /// <summary>
    /// Cached after first use. The backup and temp paths append "bak" and "tmp" to it, giving names
    /// like gamedata.savbak.
    /// </summary>
    static string saveFilePath
    {
        get
        {
            if (_saveFilePath == null)
                _saveFilePath = Application.persistentDataPath + "/" + "gamedata" + ".sav";
            return _saveFilePath;
        }
    }

    static string _backupPath = null;
    static string backupPath
    {
        get
        {
            if (_backupPath == null)
                _backupPath = saveFilePath + "bak";
            return _backupPath;
        }
    }

    static string _tempPath = null;
    static string tempPath
    {
        get
        {
            if (_tempPath == null)
                _tempPath = saveFilePath + "tmp";
            return _tempPath;
        }
    }

    /// <summary>
    /// Loads from disk only while any dictionary is still null. After DeleteAll or a failed read
    /// the dictionaries exist but are empty, so the file is not read again until restart, except
    /// that Save reads it once if storage was unavailable at load and is available now.
    /// </summary>
    static void PrepareDictionaries()
    {
        if (integers == null || floats == null || strings == null)
        {
            ReadFile();
        }
    }

    static void SetupEmptyDictionaries()
    {
        integers = new Dictionary<string, int>();
        floats = new Dictionary<string, float>();
        strings = new Dictionary<string, string>();
    }

    public static void SetInt(string key, int val)
    {
        PrepareDictionaries();
        integers[key] = val;
    }

    public static void SetFloat(string key, float val)
    {
        PrepareDictionaries();
        floats[key] = val;
    }

    public static void SetString(string key, string val)
    {
        PrepareDictionaries();
        strings[key] = val;
    }

    public static int GetInt(string key)
    {
        PrepareDictionaries();

        int result;
        if (integers.TryGetValue(key, out result))
            return result;
        return 0; // PlayerPrefs returns 0
    }

    public static int GetInt(string key, int val)
    {
        PrepareDictionaries();

        int result;
        if (integers.TryGetValue(key, out result))
            return result;
        return val;
    }

    public static float GetFloat(string key)
    {
        PrepareDictionaries();

        float result;
        if (floats.TryGetValue(key, out result))
            return result;
        return 0f; // PlayerPrefs returns 0
    }

    public static float GetFloat(string key, float val)
    {
        PrepareDictionaries();

        float result;
        if (floats.TryGetValue(key, out result))
            return result;
        return val;
    }

    public static string GetString(string key)
    {
        PrepareDictionaries();

        string result;
        if (strings.TryGetValue(key, out result))
            return result;
        return string.Empty; // PlayerPrefs returns Empty
    }

    public static string GetString(string key, string val)
    {
        PrepareDictionaries();

        string result;
        if (strings.TryGetValue(key, out result))
            return result;
        return val;
    }

    public static bool HasKey(string key)
    {
        // True if the key is in any of the three typed stores.
        return HasIntKey(key) || HasFloatKey(key) || HasStringKey(key);
    }

    public static bool HasIntKey(string key)
    {
        PrepareDictionaries();
        return integers.ContainsKey(key);
    }

    public static bool HasFloatKey(string key)
    {
        PrepareDictionaries();
        return floats.ContainsKey(key);
    }

    public static bool HasStringKey(string key)
    {
        PrepareDictionaries();
        return strings.ContainsKey(key);
    }

    /// <summary>
    /// Removes the key from every typed store; a missing key is ignored.
    /// </summary>
    public static void DeleteKey(string key)
    {
        PrepareDictionaries();
        if (integers.ContainsKey(key))
            integers.Remove(key);
        if (floats.ContainsKey(key))
            floats.Remove(key);
        if (strings.ContainsKey(key))
            strings.Remove(key);
    }

    public static void DeleteIntKey(string key)
    {
        PrepareDictionaries();
        if (integers.ContainsKey(key))
            integers.Remove(key);
    }

    public static void DeleteFloatKey(string key)
    {
        PrepareDictionaries();
        if (floats.ContainsKey(key))
            floats.Remove(key);
    }

    public static void DeleteStringKey(string key)
    {
        PrepareDictionaries();
        if (strings.ContainsKey(key))
            strings.Remove(key);
    }

    /// <summary>
    /// Clears memory and writes the empty result, which is the text
    /// "&lt;int&gt;&lt;/int&gt;&lt;float&gt;&lt;/float&gt;&lt;string&gt;&lt;/string&gt;".
    /// </summary>
    public static void Wipe()
    {
        DeleteAll();
        Save();
    }

    /// <summary>
    /// Clears memory only, and the file stays unchanged until Save. Resetting the flag keeps
    /// SaveFile from merging the old file contents back in.
    /// </summary>
    public static void DeleteAll()
    {
        SetupEmptyDictionaries();
        storageUnavailableAtLoad = false;
    }

    /// <summary>
    /// The result keeps the order of the input keys, with 0 for any missing key.
    /// </summary>
    public static List<int> GetIntList(List<string> list)
    {
        PrepareDictionaries();

        List<int> result = new List<int>();

        for (int i = 0; i < list.Count; i++)
        {
            result.Add(GetInt(list[i]));
        }
        return result;
    }

    /// <summary>
    /// Values are stored in memory only; they reach the disk on the next Save.
    /// </summary>
    public static void SetIntList(Dictionary<string, int> dict)
    {
        foreach (var item in dict)
        {
            SetInt(item.Key, item.Value);
        }
    }

    public static List<float> GetFloatList(List<string> list)
    {
        PrepareDictionaries();

        List<float> result = new List<float>();

        for (int i = 0; i < list.Count; i++)
        {
            result.Add(GetFloat(list[i]));
        }
        return result;
    }

    public static void SetFloatList(Dictionary<string, float> dict)
    {
        foreach (var item in dict)
        {
            SetFloat(item.Key, item.Value);
        }
    }

    public static List<string> GetStringList(List<string> list)
    {
        PrepareDictionaries();

        List<string> result = new List<string>();

        for (int i = 0; i < list.Count; i++)
        {
            result.Add(GetString(list[i]));
        }
        return result;
    }

    public static void SetStringList(Dictionary<string, string> dict)
    {
        foreach (var item in dict)
        {
            SetString(item.Key, item.Value);
        }
    }

    public static void Print()
    {
        PrepareDictionaries();

        foreach (var item in integers)
        {
            Debug.Log(item.Key + ": " + item.Value);
        }
        foreach (var item in floats)
        {
            Debug.Log(item.Key + ": " + item.Value);
        }
        foreach (var item in strings)
        {
            Debug.Log(item.Key + ": " + item.Value);
        }
    }

    public static void Save()
    {
        SaveFile();
    }

    static bool ReadFile()
    {
        if (!System.IO.File.Exists(saveFilePath))
        {
            // When only the backup exists, it is copied to the temp path and then moved to the
            // main path, so the main file appears complete.
            if (System.IO.File.Exists(backupPath))
            {
                SafeDeleteFile(tempPath);
                System.IO.File.Copy(backupPath, tempPath);
                System.IO.File.Move(tempPath, saveFilePath);
            }
        }
        // Availability is checked after the restore attempt. When storage is unavailable, loading
        // stops with empty dictionaries and the flag is set for SaveFile.
        bool storageReady = SDCardChecker.Check();
        storageUnavailableAtLoad = !storageReady;
        if(storageReady == false || System.IO.File.Exists(saveFilePath) == false)
        {
            SetupEmptyDictionaries();
            return false;
        }

        System.IO.FileStream fs = new System.IO.FileStream(saveFilePath, System.IO.FileMode.Open);

        byte[] bytes = new byte[fs.Length];
        // The whole file is read in one call, with its length cast to int.
        fs.Read(bytes, 0, (int)fs.Length);
        fs.Close();

        // Decode accepts both plain text and XORed content.
        string content = Decode(bytes);

        ValterixPlayerPrefsFormatParser parser = new ValterixPlayerPrefsFormatParser();
        bool result = parser.Parse(content);

        if (result)
        {
            integers = parser.integers;
            floats = parser.floats;
            strings = parser.strings;
            return true;
        }
        else
        {
            // A main file that fails to parse falls back to the backup, which holds the last
            // content written.
            if (System.IO.File.Exists(backupPath))
            {
                Debug.LogWarning("Error reading save, trying to read backup.");

                fs = new System.IO.FileStream(backupPath, System.IO.FileMode.Open);

                bytes = new byte[fs.Length];
                fs.Read(bytes, 0, (int)fs.Length);
                fs.Close();

                content = Decode(bytes);

                result = parser.Parse(content);

                if (result)
                {
                    integers = parser.integers;
                    floats = parser.floats;
                    strings = parser.strings;
                    Debug.LogWarning("Yay! File recovered from backup!");
                    return true;
                }
                else
                {
                    Debug.LogError("Catastrophic failure! Save and backup are corrupted.");
                    // With both copies unreadable, play continues from empty values, and the next
                    // Save overwrites both files with them.
                    SetupEmptyDictionaries();
                    return false;
                }
            }
            else
            {
                Debug.LogError("Catastrophic failure! Save is corrupted and backup not found.");
                SetupEmptyDictionaries();
                return false;
            }
        }
    }

    /// <summary>
    /// Writes in the format read by ValterixPlayerPrefsFormatParser:
    /// &lt;int&gt;k:v#k:v&lt;/int&gt;&lt;float&gt;...&lt;/float&gt;&lt;string&gt;...&lt;/string&gt;.
    /// </summary>
    static void SaveFile()
    {
        // When storage is unavailable nothing is written and the values stay in memory.
        if (!SDCardChecker.Check())
        {
            return;
        }

        // Example: storage was missing at load, so the dictionaries were empty, and gold was then
        // set to 5. The file holds gold=3 and level=2, and after the merge memory holds gold=5 and
        // level=2.
        if (storageUnavailableAtLoad)
        {
            var pendingIntegers = integers;
            var pendingFloats = floats;
            var pendingStrings = strings;
            ReadFile();
            foreach (var item in pendingIntegers)
                integers[item.Key] = item.Value;
            foreach (var item in pendingFloats)
                floats[item.Key] = item.Value;
            foreach (var item in pendingStrings)
                strings[item.Key] = item.Value;
        }

        // Loads the file first if Save is the first access, so the write keeps its existing
        // contents.
        PrepareDictionaries();

        // StringBuilder to create content
        var s = new StringBuilder();

        int idx;

        // Integers block
        s.Append("<int>");
        // idx counts the entries so that '#' goes only between them; two entries give "a:1#b:2".
        idx = 0;
        foreach (var item in integers)
        {
            // Keys and values are written unescaped. A ':' inside a key, or a '#' inside a key or
            // string value, breaks the entry apart when it is read back.
            s.Append(item.Key + ":" + item.Value.ToString());
            ++idx;
            if (idx < integers.Count)
            {
                s.Append("#");
            }
        }
        s.Append("</int>");

        // Floats block
        s.Append("<float>");
        idx = 0;
        foreach (var item in floats)
        {
            s.Append(item.Key + ":" + item.Value.ToString());
            ++idx;
            if (idx < floats.Count)
            {
                s.Append("#");
            }
        }
        s.Append("</float>");

        // Strings block
        s.Append("<string>");
        idx = 0;
        foreach (var item in strings)
        {
            s.Append(item.Key + ":" + item.Value);
            ++idx;
            if (idx < strings.Count)
            {
                s.Append("#");
            }
        }
        s.Append("</string>");

        // Extract string bytes
        byte[] writeBytes = Encoding.ASCII.GetBytes(s.ToString());

        byte[] bytes = writeBytes;

        try
        {
            // The backup is written first, then copied to temp, then the main file is replaced
            // from temp. If this stops after the backup is written and the main file is missing,
            // ReadFile restores the main file from the backup.
            System.IO.FileStream fs = new System.IO.FileStream(backupPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);

            fs.Write(bytes, 0, bytes.Length);

            fs.Close();

            SafeDeleteFile(tempPath);

            System.IO.File.Copy(backupPath, tempPath);

            SafeDeleteFile(saveFilePath);

            System.IO.File.Move(tempPath, saveFilePath);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.StackTrace);
        }
    }

    static byte[] Encode(string text)
    {
        byte[] binario = Encoding.ASCII.GetBytes(text);

        for (int i = 0; i < binario.Length; i++)
        {
            binario[i] = (byte)(binario[i] ^ secret[i % secret.Length]);
        }

        return binario;
    }

    /// <summary>
    /// Content starting with "&lt;int&gt;" is returned as is; anything else is XORed with the key.
    /// Because XOR undoes itself, Encode output decodes back to the original text.
    /// </summary>
    static string Decode(byte[] binario)
    {
        Encoding enc = Encoding.ASCII;

        if (binario.Length == 0)
            return string.Empty;

        // Check if it is not encoded
        if (binario[0] == '<' &&
            binario[1] == 'i' &&
            binario[2] == 'n' &&
            binario[3] == 't' &&
            binario[4] == '>')
        {
            return enc.GetString(binario);
        }

        for (int i = 0; i < binario.Length; i++)
        {
            binario[i] = (byte)(binario[i] ^ secret[i % secret.Length]);
        }

        return enc.GetString(binario);
    }

    /// <summary>
    /// Returns whether a file existed and was deleted.
    /// </summary>
    static bool SafeDeleteFile(string path)
    {
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
            return true;
        }
        return false;
    }
}
