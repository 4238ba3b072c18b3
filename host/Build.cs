// Helpers that build a scene's objects the way Unity loads them: fields are set before Awake.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class Build
    {
        public static GUISkin Skin;

        // An object that stays inactive (so no Awake runs) until Activate, with the given components.
        public static GameObject Object(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.parent = parent;
                go.transform.localPosition = Vector3.zero;
            }
            foreach (Type type in components)
                go.AddComponent(type);
            if (parent != null)
                go.SetActive(true);
            return go;
        }

        public static T Object<T>(string name, Transform parent = null) where T : Component
        {
            return Object(name, parent, typeof(T)).GetComponent<T>();
        }

        public static Texture2D Blank(string name)
        {
            Texture2D texture = new Texture2D(64, 64);
            texture.name = name;
            return texture;
        }

        // Gives every unset public field of the component an object of the needed kind: a child
        // object (with a SpriteRenderer for a plain GameObject field, a MeshRenderer beside a
        // TextMesh), a blank named texture, the game's skin or a font.
        public static T Fill<T>(T component) where T : Component
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) != null)
                    continue;

                Type type = field.FieldType;
                if (type == typeof(GameObject))
                    field.SetValue(component, Object(field.Name, component.transform, typeof(SpriteRenderer)));
                else if (type == typeof(TextMesh))
                    field.SetValue(component, Object(field.Name, component.transform, typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>());
                else if (typeof(Component).IsAssignableFrom(type))
                    field.SetValue(component, Object(field.Name, component.transform, type).GetComponent(type));
                else if (type == typeof(Texture2D) || type == typeof(Texture))
                    field.SetValue(component, Blank(field.Name));
                else if (type == typeof(GUISkin))
                    field.SetValue(component, Skin);
                else if (type == typeof(Font))
                    field.SetValue(component, new Font(field.Name));
            }
            return component;
        }

        public static void Camera()
        {
            Camera(new Vector3(0f, 0f, -10f));
        }

        public static void Camera(Vector3 position)
        {
            GameObject camera = Object("Main Camera", null, typeof(Camera));
            camera.transform.position = position;
            camera.SetActive(true);
        }
    }
}
