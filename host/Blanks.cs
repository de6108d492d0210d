// Fills the fields that in the scene held only art, sound or a plain engine object: each
// serialized field of an engine type that is still empty gets a blank object of its type (a child
// object named after the field for a GameObject or a component, a blank asset otherwise). Fields
// of the game's own types and plain values are set by name in the Scene files.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Object = UnityEngine.Object;

namespace Host
{
    static class Blanks
    {
        internal static void Fill(GameObject root)
        {
            foreach (var c in root.GetComponents<MonoBehaviour>()) FillFields(c);
            foreach (Transform child in root.transform) Fill(child.gameObject);
        }

        static void FillFields(MonoBehaviour c)
        {
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly) continue;
                    object value = f.GetValue(c);
                    if (value is Object o ? o != null : value is Array a ? a.Length > 0 : value != null) continue;
                    object blank = Blank(f.FieldType, f.Name, c.transform);
                    if (blank != null) f.SetValue(c, blank);
                }
        }

        static object Blank(Type type, string name, Transform parent)
        {
            if (type.IsArray)
            {
                object one = Blank(type.GetElementType(), name, parent);
                if (one == null) return null;
                var array = Array.CreateInstance(type.GetElementType(), 1);
                array.SetValue(one, 0);
                return array;
            }
            if (type.Assembly != typeof(Object).Assembly || !typeof(Object).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject)) return Scene.Child(name, parent);
            if (type == typeof(UnityEngine.UI.Button)) return Scene.Button(name, parent, null);
            if (type == typeof(Transform)) return Scene.Child(name, parent).transform;
            if (typeof(Component).IsAssignableFrom(type)) return Scene.Child(name, parent).AddComponent(type);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = name };
            if (type == typeof(Material)) return new Material((Material)null) { name = name };
            if (type == typeof(AudioMixerGroup)) return new AudioMixerGroup { name = name, audioMixer = new AudioMixer() };
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
