/*
 * GET variant of WWWRequest. Parameters collect in a dictionary, and GetRequest, which Execute
 * calls on its worker thread, appends them to the base URL as a query string.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System;

public class WWWGetRequest : WWWRequest
{
    private Dictionary<string, string> _parameters;

    //Costruisce la WWW
    public WWWGetRequest(string baseUrl)
        : base (baseUrl) 
    {
       _parameters = new Dictionary<string, string>();
    }
    
    public void AddParameter(string key, string value)
    {
        // Setting an existing key replaces its value, so each key appears at most once in the URL.
        _parameters[key] = value;
    }

    protected override HttpWebRequest GetRequest()
    {
		string request = GetCompleteHttpGetUrl();
        // Crea un oggetto di tipo HttpWebrequest
        HttpWebRequest httprequest = WebRequest.Create(request) as HttpWebRequest;

        httprequest.UserAgent = "boh";
		
        return httprequest;
    }

    /// <summary>
    /// Keys and values are URL encoded and concatenated in dictionary enumeration
    /// order.
    /// </summary>
    private string GetCompleteHttpGetUrl()
    {
        string url = _baseUrl;

        bool first = true;
        foreach (var pair in _parameters)
        {
            // Example: a base URL with q="a b" and then n=null appended gives base +
            // "?q=a%20b&n=", assuming that enumeration order.
            char prefix = (first) ? '?' : '&';
            url += string.Concat(prefix, Uri.EscapeDataString(pair.Key), '=', Uri.EscapeDataString(pair.Value ?? string.Empty));
            first = false;
        }

        return url;
    }
}
