// Stand-in for the Unity engine (not Unity's code): named scenes built by registered builders, loaded additively.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded;
    }

    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public bool IsValid() { return data != null; }

        public GameObject[] GetRootGameObjects()
        {
            var d = data;
            return Engine.objects.Where(g => g.sceneData == d && g.transform.parent is null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object other) { return other is Scene s && s.data == data; }
        public override int GetHashCode() { return data == null ? 0 : data.GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static readonly SceneData dontDestroyOnLoad = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        internal static SceneData active, building;

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(loaded.FirstOrDefault(s => s.name == name)); }
        public static Scene GetActiveScene() { return new Scene(active); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            active = scene.data;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An unregistered scene name throws here, unlike Unity, which logs an error and
            // returns null.
            if (!builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            var operation = new AsyncOperation(false) { sceneName = sceneName, mode = mode };
            operations.Add(operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            var operation = new AsyncOperation(false) { unload = scene.data };
            operations.Add(operation);
            return operation;
        }

        static void Unload(SceneData scene)
        {
            // The only loaded scene can be unloaded here, unlike Unity, which does not support
            // unloading the last loaded scene.
            if (!loaded.Contains(scene))
                return;
            foreach (var root in new Scene(scene).GetRootGameObjects())
                Engine.DestroyNow(root);
            scene.loaded = false;
            loaded.Remove(scene);
            if (active == scene)
                active = loaded.FirstOrDefault();
        }

        internal static void Process()
        {
            foreach (var operation in operations.ToList())
            {
                if (operation.frame >= Time.frameCount || operation.unload == null && !operation.allowSceneActivation)
                    continue;
                operations.Remove(operation);
                if (operation.unload != null)
                {
                    Unload(operation.unload);
                }
                else
                {
                    if (operation.mode == LoadSceneMode.Single)
                        foreach (var scene in loaded.ToList())
                            Unload(scene);
                    var data = new SceneData { name = operation.sceneName };
                    loaded.Add(data);
                    active = active ?? data;
                    building = data;
                    try
                    {
                        builders[data.name]();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    finally
                    {
                        building = null;
                    }
                    data.loaded = true;
                    var created = Engine.deferred.ToList();
                    Engine.deferred.Clear();
                    foreach (var c in created)
                        c.deferred = false;
                    foreach (var c in created)
                        Engine.Activate(c);
                }
                operation.done = true;
            }
        }

        internal static void Clear()
        {
            foreach (var scene in loaded)
                scene.loaded = false;
            loaded.Clear();
            operations.Clear();
            active = building = null;
        }
    }
}
