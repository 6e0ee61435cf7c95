using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the Unity editor does for a scene or prefab: creates objects, adds components and fills the
/// serialized fields. A field the builder leaves unassigned gets a blank child named after it.
/// </summary>
static class Build
{
    public static GameObject Node(Transform parent, string name, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(Transform parent, string name, float x = 0, float y = 0, bool active = true) where T : Component
    {
        return Node(parent, name, x, y, active).AddComponent<T>();
    }

    /// <summary>A closed window registered under its name, with a close button.</summary>
    public static CommonWindow Window(Transform parent, string windowName, bool canBeClosed = true, bool openSavedWindow = false)
    {
        var window = Add<CommonWindow>(parent, windowName, 0, 0, false);
        window.windowName = windowName;
        window.canBeClosed = canBeClosed;
        if (canBeClosed)
        {
            var close = Add<CommonCloseButton>(window.transform, "CloseButton");
            close.gameObject.AddComponent<Button>();
            close.openSavedWindow = openSavedWindow;
        }
        return window;
    }

    /// <summary>A booster slot with the children its controller finds by name.</summary>
    public static T Slot<T>(Transform parent, string name, bool unlockLabel) where T : Component
    {
        var slot = Add<T>(parent, name);
        slot.gameObject.AddComponent<Button>();
        Node(slot.transform, "Plus");
        Node(slot.transform, "DisableMask");
        Add<Text>(slot.transform, "CountLabel");
        if (unlockLabel) Add<Text>(slot.transform, "UnlockLabel");
        return slot;
    }

    /// <summary>Gives every unassigned serialized field of the game's components a value.</summary>
    public static void Fill(GameObject root)
    {
        bool added = true;
        while (added)
        {
            added = false;
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                if (c.GetType().Assembly != typeof(GridManager).Assembly) continue;
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.GetValue(c) != null || f.FieldType == typeof(RectTransform)) continue;
                    string name = char.ToUpper(f.Name[0]) + f.Name.Substring(1);
                    Type t = f.FieldType;
                    if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    else if (typeof(IList).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
                    else if (t == typeof(Sprite)) f.SetValue(c, Sprite.Blank(name));
                    else if (t == typeof(GameObject)) f.SetValue(c, Node(c.transform, name));
                    else if (t == typeof(Transform)) f.SetValue(c, Node(c.transform, name).transform);
                    else if (typeof(Component).IsAssignableFrom(t))
                    {
                        f.SetValue(c, Node(c.transform, name).AddComponent(t));
                        added = true;
                    }
                }
            }
        }
    }

    /// <summary>Builds a prefab from an inactive hierarchy and keeps it out of the scene.</summary>
    public static GameObject Prefab(string path, Action<GameObject> build)
    {
        var go = new GameObject(path.Split('/').Last());
        go.SetActive(false);
        build(go);
        Fill(go);
        Engine.RegisterPrefab(path, go);
        go.SetActive(true);
        return go;
    }
}
