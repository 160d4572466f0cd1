/*
 * Performs one API call as a coroutine and keeps the parsed JSON reply. Send turns the URL into a
 * POST, waits up to the GameManager's timeout and stores the reply in Result when it parses.
 * GetChildErrorCode, read after Send has finished, reduces the outcome to one integer.
 */
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class WebRequest
{
    private readonly string url;
    private WWW www;

    public WebRequest(string url)
    {
        this.url = url;
    }

    public JObject Result { get; private set; }

    public static string CreateBaseLoginUrl(string action, string emailAddress, string password)
    {
        return Singleton<GameManager>.Instance.ApiUrl + "/" + action + ".php?email=" + WWW.EscapeURL(emailAddress) +
            "&password=" + WWW.EscapeURL(password);
    }

    public IEnumerator Send(bool ignoreSignIn)
    {
        // Unless ignoreSignIn is set, the request holds back while GameManager reports a sign-in
        // in progress.
        while (!ignoreSignIn && Singleton<GameManager>.Instance.IsSigningIn)
        {
            yield return null;
        }

        // the parameters travel form-encoded in the body of a POST, not in the URL
        string[] parts = url.Split(new[] { '?' }, 2);
        www = new WWW(parts[0], Encoding.UTF8.GetBytes(parts.Length > 1 ? parts[1] : string.Empty));
        // Real time is used, so a slowed or paused Time.timeScale does not stretch the timeout.
        float timeout = Time.realtimeSinceStartup + Singleton<GameManager>.Instance.webRequestTimeout;

        while (!www.isDone && Time.realtimeSinceStartup < timeout)
        {
            yield return null;
        }

        // Result stays null after a network error, a timeout or a reply that is not valid JSON.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            try
            {
                Result = JObject.Parse(www.text);
            }
            catch (JsonException)
            {
                Result = null;
            }
        }

        if (!www.isDone)
        {
            // timed out: the request is given up
            www.Dispose();
            www = null;
        }
    }

    public int GetChildErrorCode(string child)
    {
        // -1 means there is no usable reply: the request timed out, was never sent or hit a
        // network error. -2 means a reply arrived without an integer "error" under the child. For
        // example, {"login":{"error":0}} gives 0 for "login".
        if (www == null || !www.isDone || !string.IsNullOrEmpty(www.error))
        {
            return -1;
        }

        JToken error = Result == null ? null : (Result[child] as JObject)?["error"];
        return error != null && error.Type == JTokenType.Integer ? (int)error : -2;
    }
}
