// Stand-in for UnityEngine's runtime services: Time, Input, Screen, Application, Debug, PlayerPrefs
// (ints in a file), Resources (text assets from src/Resources, registered prefabs, blank sprites),
// the orthographic Camera, scenes, and the asset and renderer types the game names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        /// <summary>
        /// Fixed at one thirtieth of a second in this stub, so each RunFrame advances game time by
        /// exactly that, unlike Unity, where it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 30f; } }
    }

    public enum KeyCode { None, Escape, W, L, X }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub, whereas Unity reports the actual window or display
        /// size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static bool fullScreen { get; set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get { return Engine.activeScene; } }
        /// <summary>
        /// Only records the name; the scene changes at the end of the current RunFrame and nothing
        /// is returned, whereas Unity returns an AsyncOperation.
        /// </summary>
        public static void LoadLevelAsync(string name) { Engine.sceneToLoad = name; }
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; null keeps them quiet.</summary>
        public static TextWriter output = Console.Error;
        /// <summary>True in the editor and in development builds; the host runs as the editor.</summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { output?.WriteLine(message); }
        public static void LogError(object message) { output?.WriteLine("ERROR " + message); }
    }

    public static class PlayerPrefs
    {
        static string path_ = "playerprefs.prefs";
        static Dictionary<string, int> values_;
        static bool dirty_;

        /// <summary>The file the ints are kept in; setting it saves the last file and reads that one.</summary>
        public static string path
        {
            get { return path_; }
            set
            {
                Save();
                path_ = value;
                values_ = null;
            }
        }

        static Dictionary<string, int> values
        {
            get
            {
                if (values_ == null)
                {
                    values_ = new Dictionary<string, int>();
                    if (File.Exists(path_))
                        foreach (string line in File.ReadAllLines(path_))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq >= 0) values_[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                }
                return values_;
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key ?? ""); }
        public static int GetInt(string key) { return values.TryGetValue(key ?? "", out int v) ? v : 0; }

        public static void SetInt(string key, int value)
        {
            values[key ?? ""] = value;
            dirty_ = true;
        }

        /// <summary>Writes the file; the engine calls it at the end of each frame and on quit.</summary>
        public static void Save()
        {
            if (!dirty_) return;
            dirty_ = false;
            File.WriteAllLines(path_, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
        /// <summary>A blank placeholder standing for the art of that name.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name }; }
    }

    public class Material : Object
    {
    }

    public class AnimationCurve
    {
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            return Engine.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            // Any sprite path gives a new blank Sprite, even one with no asset, whereas Unity
            // returns null when nothing is found.
            if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.Blank(Path.GetFileName(path));
            return Load(path) as T;
        }

        /// <summary>
        /// Does nothing in this stub, whereas Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        public static void UnloadUnusedAssets() { }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to 640 so one world unit spans one pixel of the 1280-pixel-high screen; Unity's
        /// default is 5.
        /// </summary>
        public float orthographicSize = 640;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first active camera, which is the game's camera in each scene.</summary>
        public static Camera main { get { return Engine.FindAll<Camera>().FirstOrDefault(); } }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 d = world - transform.position;
            return new Vector3((d.x / (orthographicSize * aspect) + 1) * 0.5f * Screen.width, (d.y / orthographicSize + 1) * 0.5f * Screen.height, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x / Screen.width * 2 - 1) * orthographicSize * aspect, p.y + (screen.y / Screen.height * 2 - 1) * orthographicSize, screen.z);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
