// Host: builds a scene's objects in code, as Unity's scene files would hold them (engine scenes are not written here).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shares static state across builds, so scenes have to be built one at a time, each beginning with
/// Root, which clears roots and sets Prefabs.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Its length sizes new arrays of non-component elements in Fill, so it has to be set before
    /// Fill reaches such an array.
    /// </summary>
    public static Character[] Characters;
    public static Transform Prefabs;

    /// <summary>
    /// Components made by Add. Create reuses one of these for a later field of the same type and
    /// name instead of making a new object.
    /// </summary>
    private static readonly List<Component> roots = new List<Component>();
    /// <summary>
    /// Components whose Fill is in progress, innermost last. Back-references are resolved against
    /// it, and recursion stops once it holds 8.
    /// </summary>
    private static readonly List<Component> chain = new List<Component>();
    /// <summary>
    /// Field types replaced by a concrete type before AddComponent: a Graphic field gets an Image,
    /// and a ScrollPicker field gets a ScrollPickerUnrestricted.
    /// </summary>
    private static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type>
    {
        { typeof(ScrollPicker), typeof(ScrollPickerUnrestricted) },
        { typeof(Graphic), typeof(Image) },
        { typeof(MaskableGraphic), typeof(Image) },
        { typeof(Selectable), typeof(Button) }
    };

    // The scene's root: a canvas of a phone's size, and an inactive holder for the scene's prefabs.
    public static RectTransform Root(string name)
    {
        roots.Clear();
        var root = NewObject(name, null);
        // Centred anchors with a fixed size make the root 1080 × 1920. Every child from NewObject
        // stretches to that size.
        root.anchorMin = root.anchorMax = new Vector2(0.5f, 0.5f);
        root.sizeDelta = new Vector2(1080f, 1920f);
        Prefabs = NewObject("prefabs", root);
        Prefabs.gameObject.SetActive(false);
        return root;
    }

    public static RectTransform NewObject(string name, Transform parent)
    {
        // The added RectTransform replaces the new object's Transform. Anchors from 0 to 1 with a
        // zero size make the object fill its parent.
        var rectTransform = new GameObject(name).AddComponent<RectTransform>();
        if (parent != null)
            rectTransform.SetParent(parent, false);
        rectTransform.anchorMin = Vector2.zero;
        rectTransform.anchorMax = Vector2.one;
        rectTransform.sizeDelta = Vector2.zero;
        return rectTransform;
    }

    public static T Add<T>(Transform parent, string name = null) where T : Component
    {
        // Named after the type when no name is given. Add doesn't fill the component; Build adds
        // and fills.
        var component = (T)AddTo(NewObject(name ?? typeof(T).Name, parent).gameObject, typeof(T));
        roots.Add(component);
        return component;
    }

    public static T Build<T>(Transform parent, string name = null) where T : Component
    {
        var component = Add<T>(parent, name);
        Fill(component);
        return component;
    }

    // A prefab: an active object under the scene's inactive holder, so Instantiate's copies are active.
    public static T Prefab<T>(string name) where T : Component
    {
        // Prefabs are neither registered in roots nor filled.
        return (T)AddTo(NewObject(name, Prefabs).gameObject, typeof(T));
    }

    public static T Own<T>(Component owner) where T : Component
    {
        return (T)Own(owner, typeof(T));
    }

    // Fills every public reference field still null: a new child named after the field (arrays: name[i]),
    // a field pointing back at a component already being built (Profile.dashboard) gets that one.
    public static void Fill(Component component)
    {
        // Only public instance fields are filled, and values set before Fill are kept. A null
        // array gets one slot for component elements, otherwise Characters.Length slots. Only null
        // slots get new objects, so a null Step[] field "steps" gets one child, "steps[0]".
        chain.Add(component);
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var type = field.FieldType;
            if (type.IsArray)
            {
                var elementType = type.GetElementType();
                if (!IsFillable(elementType))
                    continue;
                var array = (Array)field.GetValue(component);
                if (array == null)
                    array = Array.CreateInstance(elementType, typeof(Component).IsAssignableFrom(elementType) ? 1 : Characters.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (IsNull(array.GetValue(i)))
                        array.SetValue(Create(elementType, component, field.Name + "[" + i + "]"), i);
                }
                field.SetValue(component, array);
            }
            else if (IsFillable(type) && IsNull(field.GetValue(component)))
            {
                field.SetValue(component, Create(type, component, field.Name));
            }
        }
        // Runs after the fields are filled so that the xButton objects already exist.
        BindButtons(component);
        chain.Remove(component);
    }

    // Buttons named xButton (CanvasGroup or GameObject fields) carry a Button bound to OnXClick when there is one.
    private static void BindButtons(Component component)
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Only CanvasGroup and GameObject fields ending in "Button" are handled. An object
            // that already has a Button is left as it is.
            if (!field.Name.EndsWith("Button") || (field.FieldType != typeof(CanvasGroup) && field.FieldType != typeof(GameObject)))
                continue;
            var value = field.GetValue(component);
            var gameObject = value is GameObject ? (GameObject)value : ((Component)value).gameObject;
            if (gameObject.GetComponent<Button>() != null)
                continue;
            var button = gameObject.AddComponent<Button>();
            var name = field.Name.Substring(0, field.Name.Length - "Button".Length);
            // "saveButton" maps to a public parameterless OnSaveClick. When no such method exists,
            // the Button is still added with no listener.
            var method = component.GetType().GetMethod("On" + char.ToUpper(name[0]) + name.Substring(1) + "Click", Type.EmptyTypes);
            if (method != null)
                button.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), component, method));
        }
    }

    private static bool IsFillable(Type type)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            return true;
        if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface || type == typeof(string) || type.IsValueType || typeof(Delegate).IsAssignableFrom(type))
            return false;
        // Plain classes qualify only when marked Serializable, when they have a public
        // parameterless constructor, and when they come from the project's assembly. A List<T>,
        // for example, is never filled.
        return typeof(UnityEngine.Object).IsAssignableFrom(type) || (Attribute.IsDefined(type, typeof(SerializableAttribute)) && type.GetConstructor(Type.EmptyTypes) != null && type.Assembly == typeof(Character).Assembly);
    }

    private static bool IsNull(object value)
    {
        // Unity's == makes destroyed objects equal null, so Fill replaces them as well.
        return value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null);
    }

    private static object Create(Type type, Component owner, string name)
    {
        if (type == typeof(GameObject))
            return NewObject(name, owner.transform).gameObject;
        if (!typeof(Component).IsAssignableFrom(type))
        {
            // Plain objects get their Unity-object fields filled by FillPlain. A created Unity
            // object only takes the field's name.
            var value = Activator.CreateInstance(type, true);
            if (value is UnityEngine.Object)
                ((UnityEngine.Object)value).name = name;
            else
                FillPlain(value);
            return value;
        }
        // A field named like its type, in any case, such as "canvasGroup" or "button", gets the
        // component on the owner's own object instead of on a child.
        if (type.Name.ToLowerInvariant() == name.ToLowerInvariant() && (type == typeof(CanvasGroup) || type == typeof(RectTransform) || type == typeof(Button) || type == typeof(Toggle)))
            return Own(owner, type);
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return NewObject(name, owner.transform);
        if (type.Assembly == typeof(Character).Assembly)
        {
            // The nearest ancestor being filled is checked first, then a root added with this
            // name. A component added by Add<T>(parent, "profile") is reused for any later T field
            // named profile.
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                if (type.IsInstanceOfType(chain[i]))
                    return chain[i];
            }
            foreach (var root in roots)
            {
                if (type.IsInstanceOfType(root) && string.Equals(root.gameObject.name, name, StringComparison.OrdinalIgnoreCase))
                    return root;
            }
        }
        // Names ending in "Prefab", such as itemPrefab, go under the inactive holder.
        var parent = name.EndsWith("Prefab") ? Prefabs : owner.transform;
        var component = AddTo(NewObject(name, parent).gameObject, type);
        // Project components are filled in turn, but only while fewer than 8 Fills are open, which
        // ends types that hold each other.
        if (component.GetType().Assembly == typeof(Character).Assembly && chain.Count < 8)
            Fill(component);
        return component;
    }

    private static void FillPlain(object value)
    {
        foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Takes only Unity objects that are neither components nor GameObjects, since Create
            // has no owner transform here to put a child under.
            if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && !typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType != typeof(GameObject) && IsFillable(field.FieldType))
                field.SetValue(value, Create(field.FieldType, null, field.Name));
        }
    }

    private static Component Own(Component owner, Type type)
    {
        return owner.GetComponent(type) ?? AddTo(owner.gameObject, type);
    }

    private static Component AddTo(GameObject gameObject, Type type)
    {
        Type concreteType;
        if (concrete.TryGetValue(type, out concreteType))
            type = concreteType;
        // A RectTransform isn't added twice: the one NewObject made is returned.
        var component = type == typeof(RectTransform) ? gameObject.GetComponent<RectTransform>() : gameObject.AddComponent(type);
        var inputField = component as InputField;
        // An InputField gets a child Text, and a ScrollRect gets viewport and content children, so
        // code reading those references finds objects.
        if (inputField != null && inputField.textComponent == null)
            inputField.textComponent = NewObject("text", inputField.transform).gameObject.AddComponent<Text>();
        var scrollRect = component as ScrollRect;
        if (scrollRect != null && scrollRect.content == null)
        {
            scrollRect.viewport = NewObject("viewport", scrollRect.transform);
            scrollRect.content = NewObject("content", scrollRect.viewport);
        }
        return component;
    }

    // Data and wiring helpers for the scene methods.
    public static Button ButtonOf(Component component, UnityAction action)
    {
        // An existing Button is reused, and a null action adds no listener.
        var button = component.GetComponent<Button>() ?? component.gameObject.AddComponent<Button>();
        if (action != null)
            button.onClick.AddListener(action);
        return button;
    }

    public static void Hidden(params CanvasGroup[] canvasGroups)
    {
        foreach (var canvasGroup in canvasGroups)
        {
            // blocksRaycasts is left unchanged. Host.Show skips groups at alpha 0, and IsClickable
            // refuses groups that aren't interactable.
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
        }
    }

    public static LocalizedText Label(Transform parent, string key, string name = "text")
    {
        // Only the key is set; the displayed text isn't.
        var text = NewObject(name, parent).gameObject.AddComponent<LocalizedText>();
        text.key = key;
        return text;
    }

    public static void Size(Component component, float width, float height)
    {
        var rectTransform = (RectTransform)component.transform;
        // Centred anchors make the size fixed instead of stretching with the parent.
        rectTransform.anchorMin = rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        rectTransform.sizeDelta = new Vector2(width, height);
    }

    public static void Parent(Transform parent, params Component[] children)
    {
        foreach (var child in children)
            child.transform.SetParent(parent, false);
    }
}
