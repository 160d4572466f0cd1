// Stand-in for the Unity engine (not Unity's code): assets, Application, Resources, PlayerPrefs, WWW, Debug, audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public string LastTrigger { get; private set; }

        /// <summary>
        /// Unity's SetTrigger sets an Animator parameter; this stub only records the name in
        /// LastTrigger, a property Unity does not have.
        /// </summary>
        public void SetTrigger(string name) { LastTrigger = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Send(instance, "Awake");
            Engine.Send(instance, "OnEnable");
            return instance;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only TextAssets load here, read from .txt files in a Resources folder beside the
            // binary, and any other type gives null; Unity loads any asset type from its built
            // resources.
            return typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            EngineLoop.Exceptions.Add(exception);
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string filePath;

        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = value != null && File.Exists(value) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(value)) : new Dictionary<string, string>();
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v.StartsWith("i:") ? int.Parse(v.Substring(2)) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void Save()
        {
            if (filePath != null)
                File.WriteAllText(filePath, JsonSerializer.Serialize(values));
        }

        static void Set(string key, string value)
        {
            // Every set and every DeleteKey writes the file at once; Unity keeps changes in memory
            // until Save or quit.
            values[key] = value;
            Save();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        string m_Text = "", m_Error;

        // A POST of the form-encoded postData, as Unity's WWW sends it.
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Interlocked.Increment(ref Engine.pendingRequests);
            Task.Run(async () =>
            {
                try
                {
                    var content = new ByteArrayContent(postData);
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    using (var response = await client.PostAsync(url, content))
                    {
                        m_Text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                            m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                done = true;
                Interlocked.Decrement(ref Engine.pendingRequests);
            });
        }

        public string url { get; }
        public bool isDone { get { return done; } }
        public string text { get { return done ? m_Text : ""; } }
        public string error { get { return done ? m_Error : null; } }
        public override bool keepWaiting { get { return !done; } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public void Dispose() { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            // Any name is accepted and true is returned; Unity returns false for a parameter that
            // the mixer does not expose.
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
