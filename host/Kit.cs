// Scene building helpers: objects, prefabs, animators with their states and events, colliders, and blank placeholders
// for every engine-typed field that a scene leaves unassigned (what the Unity scenes' art and UI objects would be).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BuddyDash.Host
{
    /// <summary>
    /// Helpers that the host's scene builders chain together: Add, At and Map return their
    /// component or object, so calls can be nested.
    /// </summary>
    internal static class Kit
    {
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // SetParent with worldPositionStays false keeps the new object's local transform,
            // which puts it at its parent's origin.
            if (parent != null) go.transform.SetParent(parent, false);
            // An object made inactive here stays hidden, with all its children, until something
            // calls SetActive(true).
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(this GameObject go, Action<T> setup = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // The setup runs right after AddComponent, so the component's fields are set before
            // the caller receives it.
            setup?.Invoke(c);
            return c;
        }

        public static T Make<T>(string name, Transform parent, Action<T> setup = null) where T : Component
        {
            return Go(name, parent).Add(setup);
        }

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            // Unlike Go, a prefab gets no parent, and it is passed to Engine.MarkPrefab before it
            // is returned.
            Engine.MarkPrefab(go);
            return go;
        }

        public static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

        public static GameObject At(this GameObject go, float x, float y, float z)
        {
            // The position is local, so the numbers are relative to the parent.
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static Text Label(Transform parent, string name, string text = "")
        {
            return Make<Text>(name, parent, t => t.text = text);
        }

        public static AnimatorState State(string name, float length = 0f, string endEvent = null, string next = null)
        {
            var state = new AnimatorState(name, length) { next = next };
            // An end event, when named, is added through Event at the state's length; without one
            // the state is returned as it is.
            return endEvent == null ? state : state.Event(length, endEvent);
        }

        // An animator on go whose controller holds the given states; UI animators run on unscaled time.
        public static Animator Anim(GameObject go, string defaultState, bool unscaled, params AnimatorState[] states)
        {
            // The controller is named after the object, and it keeps the states in the order
            // given.
            var controller = new RuntimeAnimatorController { defaultState = defaultState, name = go.name };
            controller.states.AddRange(states);
            return go.Add<Animator>(a =>
            {
                a.runtimeAnimatorController = controller;
                // Unscaled time keeps UI animations playing while Time.timeScale is zero, for
                // instance during a pause.
                a.updateMode = unscaled ? AnimatorUpdateMode.UnscaledTime : AnimatorUpdateMode.Normal;
            });
        }

        // Triggers (and "parameter=value=State" integers) that move the animator to the state of the same name.
        public static Animator Map(this Animator animator, params string[] triggers)
        {
            foreach (string t in triggers)
            {
                string[] parts = t.Split('=');
                // "speed=2=Run" is stored under the key "speed=2" with the state "Run". Any other
                // entry, including one with a single '=', becomes a trigger leading to the state
                // of its own name, and a repeated entry overwrites the earlier one.
                if (parts.Length == 3) animator.runtimeAnimatorController.integers[parts[0] + "=" + parts[1]] = parts[2];
                else animator.runtimeAnimatorController.triggers[t] = t;
            }
            return animator;
        }

        public static BoxCollider Box(GameObject go, float x, float y, float z, float centerY = 0f, string tag = null)
        {
            // A null tag leaves the object's tag unchanged.
            if (tag != null) go.tag = tag;
            return go.Add<BoxCollider>(b =>
            {
                b.size = new Vector3(x, y, z);
                b.center = new Vector3(0, centerY, 0);
                // Every box made here is a trigger, so it reports overlaps instead of blocking.
                // centerY moves the box along the object's y axis.
                b.isTrigger = true;
            });
        }

        public static List<T> Many<T>(Transform parent, string name, int count, Action<T, int> setup = null) where T : Component
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                // The index is appended to each name, so a count of 3 for "Lane" makes Lane0,
                // Lane1 and Lane2. ToList runs the query at once; without it, no object would
                // exist until the list was enumerated.
                var c = Make<T>(name + i, parent);
                setup?.Invoke(c, i);
                return c;
            }).ToList();
        }

        // Labels that the code shows and hides with another object of their component, by field name: label -> object.
        private static readonly Dictionary<string, string> Holders = new Dictionary<string, string>
        {
            ["coinsLabel"] = "coinContainer", ["tokensLabel"] = "tokenContainer", ["shieldLabel"] = "shieldContainer",
            ["scoreMultiplierLabel"] = "scoreMultiplierContainer", ["achievementsCounterLabel"] = "achievementsCounter",
            ["priceLabel"] = "buyEnablGameObject", ["counterLabel"] = "panelCounter"
        };

        // Every unassigned engine-typed public field of the game's components gets a blank placeholder object,
        // a label inside the object that is hidden with it (objects are filled first, so that the label finds it).
        public static void Fill(GameObject root)
        {
            // Only components from the assembly that defines GameData are filled, so engine and
            // host components are skipped. The true argument includes inactive children.
            foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.GetType().Assembly == typeof(GameData).Assembly))
            {
                // OrderBy on a bool key puts false before true, which is how GameObject fields
                // come first.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.FieldType != typeof(GameObject)))
                {
                    // A field holding a live Unity object is kept. Object's bool conversion is
                    // false for destroyed objects, so those are replaced just like nulls. Fields
                    // of other types, such as strings, fall through, but Placeholder gives null
                    // for them.
                    if (f.GetValue(c) is Object assigned && assigned) continue;
                    // A label listed in Holders looks up its container field by name on the same
                    // component. If that field is absent or still null, the label goes under the
                    // component's own object.
                    var holder = Holders.TryGetValue(f.Name, out string name) ? c.GetType().GetField(name)?.GetValue(c) as GameObject : null;
                    object value = Placeholder(f.FieldType, f.Name, holder != null ? holder.transform : c.transform);
                    // Null means the type has no placeholder, so the field keeps its value.
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        private static object Placeholder(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject)) return Go(name, parent);
            if (type == typeof(Transform)) return Go(name, parent).transform;
            // A 1 by 1 texture named after the field.
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
            // These are made through their parameterless constructors and get no name.
            if (type == typeof(Sprite) || type == typeof(Material) || type == typeof(AudioClip)) return Activator.CreateInstance(type);
            if (type == typeof(Renderer)) type = typeof(MeshRenderer);
            // Abstract base types are swapped for a concrete subclass that AddComponent can
            // create: a Renderer field gets a MeshRenderer, and a Collider field gets a
            // BoxCollider.
            if (type == typeof(Collider)) type = typeof(BoxCollider);
            // Anything that is not a concrete component from the assembly defining
            // UnityEngine.Object, such as a game script, gets no placeholder.
            if (!typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(Object).Assembly || type.IsAbstract) return null;
            var component = Go(name, parent).AddComponent(type);
            // A placeholder Animator gets an empty controller, so code that reaches through
            // runtimeAnimatorController, such as Map, does not meet null.
            if (component is Animator animator) animator.runtimeAnimatorController = new RuntimeAnimatorController();
            return component;
        }
    }
}
