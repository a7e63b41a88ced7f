/*
 * Sends each query as a GET of serverUrl + "?" + query in a coroutine on this object.
 * DontDestroyOnLoad keeps the object alive through scene loads, so a running request carries on
 * and the result reaches one of two callbacks.
 */
using System.Collections;
using UnityEngine;

// The game's server client, kept across scenes: each query goes to serverUrl, its parsed answer or error to a handler.
public class ServerManager : MonoBehaviour
{
    public delegate void ResponseHandler(JSONObject data);
    public delegate void SetErrorHandler(string text, bool show);

    public static ServerManager instance;

    public string serverUrl;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void GET(string query, bool flag, ResponseHandler onComplete, SetErrorHandler onError, object extra)
    {
        StartCoroutine(Request(query, onComplete, onError));
    }

    IEnumerator Request(string query, ResponseHandler onComplete, SetErrorHandler onError)
    {
        WWW www = new WWW(serverUrl + "?" + query);
        yield return www;

        // A transport error skips parsing and is passed on unchanged. A parse that gives a null
        // JSON value passes "bad answer:" with the raw text instead. Either way onError gets show
        // set to true.
        JSONObject data = string.IsNullOrEmpty(www.error) ? new JSONObject(www.text) : null;
        string error = data == null ? www.error : "bad answer: " + www.text;

        if (data == null || data.IsNull)
        {
            if (onError != null)
                onError(error, true);
        }
        else
        {
            Util.Log("Server " + query + " -> " + www.text);
            if (onComplete != null)
                onComplete(data);
        }
    }
}
