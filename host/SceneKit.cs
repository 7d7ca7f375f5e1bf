using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// Helpers the scene builders share: objects, buttons, serialized fields, and the generic step that gives
    /// every serialized reference a scene leaves unset a fresh object of the field's type.
    public static class SceneKit
    {
        /// <summary>
        /// DeclaredOnly limits each lookup to one type, and a derived type never returns its base's
        /// private fields. So callers walk the base types one by one.
        /// </summary>
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        /// A clickable item that sends `method` to `target`, as a 2D Toolkit button set up in the editor.
        public static tk2dUIItem Button(string name, Transform parent, Component target, string method)
        {
            var item = Make<tk2dUIItem>(name, parent);
            item.sendMessageTarget = target.gameObject;
            item.SendMessageOnClickMethodName = method;
            // The sprite is named after the button, e.g. "Settings" gives btn_settings.
            item.gameObject.AddComponent<tk2dSprite>().SetSprite(null, "btn_" + name.ToLowerInvariant());
            return item;
        }

        /// A sprite showing the named picture.
        public static tk2dSprite Sprite(string name, Transform parent, string sprite, bool active = true)
        {
            var s = Make<tk2dSprite>(name, parent, active);
            s.SetSprite(null, sprite);
            return s;
        }

        public static tk2dTextMesh Text(string name, Transform parent, string text = "")
        {
            var mesh = Make<tk2dTextMesh>(name, parent);
            mesh.text = text;
            return mesh;
        }

        public static FieldInfo Field(Type type, string field)
        {
            // Searches from the runtime type up to object, so a private field declared on a base
            // class is still found.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Fields);
                if (f != null) return f;
            }
            // Reached only when no type in the chain declares the name. A misspelled field
            // therefore fails at build time instead of being silently skipped.
            throw new MissingFieldException(type.Name, field);
        }

        /// Sets a serialized field, public or private, as the saved scene would.
        public static T Set<T>(T target, string field, object value)
        {
            FieldInfo f = Field(target.GetType(), field);
            // A value that already fits the field is stored as is. Any other list is copied into
            // an array of the field's element type.
            if (value is IList list && !f.FieldType.IsInstanceOfType(value))
            {
                // A non-array field is taken to have one generic argument, as List<T> does.
                Type element = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
                Array arr = Array.CreateInstance(element, list.Count);
                for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
                // A generic field is built from the array through its constructor, e.g. a
                // List<GameObject> made from a GameObject[].
                value = f.FieldType.IsArray ? arr : Activator.CreateInstance(f.FieldType, arr);
            }
            f.SetValue(target, value);
            return target;
        }

        /// <summary>
        /// Throws MissingFieldException for an unknown name, just as Set does.
        /// </summary>
        public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

        /// The generic step: each unset serialized reference of a project component to a GameObject or an engine or
        /// plug-in component gets a fresh child object (named after the field) with a component of the field's type;
        /// unset lists become empty. References to the project's own components are set by the builders.
        public static void FillUnset(IEnumerable<GameObject> roots, Assembly project)
        {
            // Each entry carries its depth. Objects already in the scene are 0, and each object
            // made here is one deeper than its owner.
            var queue = new Queue<KeyValuePair<Component, int>>();
            foreach (GameObject root in roots)
                foreach (Component c in root.GetComponentsInChildren<Component>(true)) queue.Enqueue(new KeyValuePair<Component, int>(c, 0));
            while (queue.Count > 0)
            {
                var entry = queue.Dequeue();
                Component comp = entry.Key;
                // Only the project's own types are walked. The loop stops at the first base type
                // from another assembly.
                for (Type t = comp.GetType(); t != null && t.Assembly == project; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        // Only fields Unity would serialize count: public or [SerializeField], and
                        // neither readonly nor const.
                        if (f.IsInitOnly || f.IsLiteral || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                        object value = f.GetValue(comp);
                        Type ft = f.FieldType;
                        // Null arrays and Lists become empty at any depth. value stays null
                        // afterwards, but a collection type matches neither branch below.
                        if ((ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))) && value == null)
                            f.SetValue(comp, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                        // Depth cap: objects made at depth 2 get nothing, so chains of mutually
                        // referring components stop. Abstract types cannot be added.
                        if (value != null || entry.Value > 1 || ft.IsAbstract) continue;
                        if (ft == typeof(GameObject))
                            f.SetValue(comp, Obj(f.Name, comp.transform));
                        else if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform) && ft.Assembly != project && ft.GetConstructor(Type.EmptyTypes) != null)
                        {
                            Component fresh = Obj(f.Name, comp.transform).AddComponent(ft);
                            f.SetValue(comp, fresh);
                            // The fresh component is queued so its own unset fields are filled one
                            // level deeper.
                            queue.Enqueue(new KeyValuePair<Component, int>(fresh, entry.Value + 1));
                        }
                    }
                }
            }
        }
    }
}
