using UnityEngine;
using System;
using System.Threading;
using System.IO;
using System.Collections;
using System.Net;

/// <summary>
/// Base for requests run on a background thread and polled from a coroutine; GetResult and GetError
/// are meaningful only after Execute finishes.
/// </summary>
public abstract class WWWRequest
{
    protected string _baseUrl;

    private bool _disposed;

    private HttpWebRequest _request;

    private HttpStatusCode _statusCode;

    private string _msgBody;

    //Error string for 404 errors.
    //[error] 404 tell you must not connected to internet (true)
    //The Internet connection appears to be offline.: device is not connected to internet
    //Could not resolve host: remote server address is not valid = wrong base url
    public static string errorMessageGeneric   = "[error]";
    public static string errorMessage408       = "Resolving host timed out:";
    public static string[] errorMessage404 = new string[] {
        "Cannot POST",
        "The Internet connection appears to be offline.",
        "Could not resolve host:" 
    };
    public static string [] successMessage = new string[] {
        "200 ok" , "201 created"
    };

    //Costruisce la WWW
    public WWWRequest(string baseUrl)
    {
        _baseUrl = baseUrl;
        _disposed = false;
    }
    
    protected abstract HttpWebRequest GetRequest();
    
    /// <summary>
    /// Coroutine that yields each frame until the worker thread ends; the result fields are written
    /// by that thread.
    /// </summary>
    public IEnumerator Execute()
    {
        PrintServerInteraction(_baseUrl, LogLevel.Important);
        // Nasconde quella che segue in thread
        var thread = new Thread(delegate()
            {
                //Ho la risposta
                //Recupera i dati passati con l'indirizzo url, impostati nell'oggetto richiesta.
                HttpWebResponse response = null;
                try
                {
                    //Ritorna un'oggetto richiesta di tipo http con indirizzo il baseUrl
                    //e che ha dei paramenti impostati per leggere e scrivere la richesta
                    _request = GetRequest();

                    response = _request.GetResponse() as HttpWebResponse;
                    _statusCode = response.StatusCode;
                    _msgBody = new  StreamReader(response.GetResponseStream()).ReadToEnd();
                }
                catch (WebException e)
                {
                    // A protocol error still carries a response, so its status and body are kept
                    // for GetError.
                    if (e.Status == WebExceptionStatus.ProtocolError)
                    {
                        response = e.Response as HttpWebResponse;
                        _statusCode = response.StatusCode;
                        _msgBody = new StreamReader(response.GetResponseStream()).ReadToEnd();
                    }
                    else
                    {
                        // Any failure without an HTTP response is flagged, and later reported as
                        // "408".
                        _disposed = true;
                    }
                }
                catch (Exception e)
                {
                    DebugLogger.Log("[WWWRequest] Exception:" + e);
                    _disposed = true;
                }
                finally
                {
                    // Closes the response on every path so the connection is released.
                    if (response != null)
                        response.Close();
                }                
            });
        
        // Starta la routine per la richiesta di dati
        thread.Start();

        // Finchè non ho finito la richiesta continua in rotazione
        while (thread.IsAlive)
        {
            yield return null;
        }
    }
    
    /// <summary>
    /// Returns the body only for 200 or 201; any other status or a transport failure gives null.
    /// </summary>
    public string GetResult()
    {
        if (_disposed == false)
        {
            if (_statusCode == HttpStatusCode.OK || _statusCode == HttpStatusCode.Created)
            {
                PrintServerInteraction(_msgBody, LogLevel.Verbose);
                return _msgBody;
            }
            
            else 
            {
                DebugLogServerInteraction(_msgBody);
                return null;
            }
        }
            
        DebugLogServerInteraction("408 Request TimeOut");
        return null;
    }
    
    /// <summary>
    /// Null on 200 or 201, otherwise "status body", or "408" when no response arrived.
    /// </summary>
    public string GetError()
    {
        if (_disposed == false)
        {
            if (_statusCode == HttpStatusCode.OK || _statusCode == HttpStatusCode.Created)
                return null;
            
            return _statusCode + " " + _msgBody;
        }
        
        return "408";
    }

    public static void DebugLogServerInteraction(string message)
    {
        FileLogger.ConditionalDebugLog(message, "Request Error!");
    }

    public static void PrintServerInteraction(string s, LogLevel level, bool writeOnFile = true)
    {
        if (GameInfo.debugMinLogLevel <= level)
            Debug.Log(s);

        // Only levels whose numeric value is at least 1 are written to the file log.
        if (writeOnFile && (int)level >= 1)
            FileLogger.Write(s);
    }
}
