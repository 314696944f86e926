/*
 * Turns save text into three typed dictionaries. Each of the int, float and string sections is cut
 * out between its tags and split on '#', and each entry is split at ':' into key and value. Parse
 * returns false on empty input or when cutting out a section throws, keeping any entries already
 * added. IsParsed reports whether a whole parse finished.
 */
using System;
using System.Collections.Generic;

public class ValterixPlayerPrefsFormatParser
{
    bool parsed;

    public Dictionary<string, int> integers;
    public Dictionary<string, float> floats;
    public Dictionary<string, string> strings;

    public ValterixPlayerPrefsFormatParser()
    {
        integers = new Dictionary<string, int>();
        floats = new Dictionary<string, float>();
        strings = new Dictionary<string, string>();
    }
    
    public bool Parse(string content)
    {        
        if (content.Length == 0)
        {
            // Ignore
            return false;
        }

        // Integers
        string[] list;
        list = ExtractElements(content, "<int>", "</int>");
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Length; i++)
        {
            string[] keyValue = list[i].Trim().Split(':');

            // Entries without ':' are skipped, such as the single empty entry from "<int></int>",
            // because splitting "" gives [""].
            if (keyValue.Length > 1)
            {
                string key = keyValue[0].Trim();
                // A value that is not a valid integer makes int.Parse throw out of Parse, and a
                // repeated key makes Add throw.
                int value = int.Parse(keyValue[1].Trim());
                integers.Add(key, value);
            }
        }

        // Floats
        list = ExtractElements(content, "<float>", "</float>");
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Length; i++)
        {
            string[] keyValue = list[i].Trim().Split(':');

            if (keyValue.Length > 1)
            {
                string key = keyValue[0].Trim();
                float value = float.Parse(keyValue[1].Trim());
                floats.Add(key, value);
            }
        }

        // Strings
        list = ExtractElements(content, "<string>", "</string>");
        if (list == null)
        {
            return false;
        }
        for (int i = 0; i < list.Length; i++)
        {
            // Unlike ints and floats, the entry and the string value are not trimmed, so
            // whitespace is kept. Only the first ':' ends the key, so a value keeps its own colons.
            string[] keyValue = list[i].Split(new[] { ':' }, 2);

            if (keyValue.Length > 1)
            {
                string key = keyValue[0].Trim();
                string value = keyValue[1];
                strings.Add(key, value);
            }
        }

        parsed = true;

        return true;
    }


    static string[] ExtractElements(string content, string startTag, string endTag)
    {
        try
        {

            // Example: for "<int>a:1</int>", start is 0 + 5 = 5, end is 8 and the slice is "a:1".
            // The end tag is searched from start so that it comes after the opening tag.
            int start = content.IndexOf(startTag) + startTag.Length;
            int end = content.IndexOf(endTag, start);
            string s = content.Substring(start, end - start);
            string[] elements = s.Split('#');
            return elements;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.StackTrace);
            UnityEngine.Debug.LogWarning("Parsing error on mobjoyplayerprefs!");
            return null;
        }
    }

    public bool IsParsed()
    {
        return parsed;
    }
}
