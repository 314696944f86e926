using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Globalization;

/// <summary>
/// HTTP POST with a JSON body, either a ready string or built from a flat string dictionary.
/// </summary>
public class WWWPostRequest : WWWRequest
{
    private string _json;
    private Dictionary<string, string> _dictionary;

    //Costruisce la WWW con un json già in formato stringa
    public WWWPostRequest(string baseUrl, string json)
        : base(baseUrl)
    {
        _json = json;
        PrintServerInteraction(json, LogLevel.Verbose);
    }

    public WWWPostRequest(string baseUrl, Dictionary<string, string> dictionary)
        : base(baseUrl)
    {
        _dictionary = dictionary;
    }

    //Costruisce la www
    public WWWPostRequest(string baseUrl)
        : base(baseUrl) { }


    protected override HttpWebRequest GetRequest()
    {
        // Crea un oggetto di tipo HttpWebrequest
        HttpWebRequest httprequest = WebRequest.Create(_baseUrl) as HttpWebRequest;

        //Dice cosa inviamo con la request
        httprequest.ContentType = "application/json";

        //Che tipo di tipo di metodo di querying vogliamo usare
        httprequest.Method = "POST";

        httprequest.UserAgent = "boh";

        //Crea una stream per scrivere quello che stiamo mandando in request
        using (StreamWriter streamWriter = new StreamWriter(httprequest.GetRequestStream()))
        {
            // The dictionary takes precedence over the raw JSON; with neither set the body is
            // empty.
            if (_dictionary != null)
            {
                streamWriter.Write(generateJSON());
            }
            else if (_json != null)
            {
                streamWriter.Write(_json);
            }

            streamWriter.Flush();
            streamWriter.Close();
        }//using

        return httprequest;
    }

    /// <summary>
    /// Builds a flat JSON object: values parsing as int, finite float or bool are written bare, anything
    /// else is quoted with JSON escaping.
    /// </summary>
    private string generateJSON()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("{");
        foreach (var pair in _dictionary)
        {
            builder.Append("\"" + EscapeJson(pair.Key) + "\":");
            int number; float decimal_number; bool boolean;
            // Example: {"n":"5","s":"ok","b":"true"} becomes {"n":5,"s":"ok","b":true}. "True"
            // also parses as bool and is emitted bare as true.
            if (int.TryParse(pair.Value, out number) ||
                (float.TryParse(pair.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal_number) &&
                 !float.IsNaN(decimal_number) && !float.IsInfinity(decimal_number))
                )
                builder.Append(pair.Value);
            else if (bool.TryParse(pair.Value, out boolean))
                builder.Append(boolean ? "true" : "false");
            else
                builder.Append("\"" + EscapeJson(pair.Value) + "\"");
            builder.Append(",");
        }
        // Replaces the trailing comma with the closing brace; an empty dictionary yields "{}".
        if (builder.Length > 1)
            builder[builder.Length-1] = '}';
        else
            builder.Append("}");

        string res = builder.ToString();
        Debug.Log("[WWWPOST] json generated:"+res);
        return res;
    }

    private static string EscapeJson(string s)
    {
        if (s == null) return "";
        StringBuilder sb = new StringBuilder();
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.ToString();
    }
}
