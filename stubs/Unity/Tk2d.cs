// Stand-in for the 2D Toolkit plug-in (and its project-patched members: tk2dSpriteButton, tk2dOpacityAdapter,
// tk2dBaseSprite.alpha and ForceCreateCollider). Sprites keep collection and sprite name, text meshes keep their text,
// UI items raise their events and send their messages. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// A sprite's geometry: a unit quad.
public class tk2dSpriteDefinition
{
    public string name;
    public Vector3[] positions = { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f) };
    public Vector3[] normals = { new Vector3(0, 0, -1), new Vector3(0, 0, -1), new Vector3(0, 0, -1), new Vector3(0, 0, -1) };
    public Vector4[] tangents = { new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1), new Vector4(1, 0, 0, 1) };
    public Vector2[] uvs = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
    public int[] indices = { 0, 3, 1, 2, 3, 0 };
    public Vector3[] untrimmedBoundsData = { Vector3.zero, Vector3.one };
    public Vector2 texelSize = Vector2.one;
    public Material materialInst = new Material();
}

/// A sprite collection: names only. A name asked for that is not there yet is added.
public class tk2dSpriteCollectionData : MonoBehaviour
{
    public List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
    public tk2dSpriteDefinition[] spriteDefinitions { get { return definitions.ToArray(); } }
    public int Count { get { return definitions.Count; } }
    public tk2dSpriteCollectionData inst { get { return this; } }

    public int GetSpriteIdByName(string name)
    {
        int id = definitions.FindIndex(d => d.name == name);
        if (id >= 0) return id;
        definitions.Add(new tk2dSpriteDefinition { name = name });
        return definitions.Count - 1;
    }
    public int GetSpriteIdByName(string name, int defaultValue) { return string.IsNullOrEmpty(name) ? defaultValue : GetSpriteIdByName(name); }
}

public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize Default() { return new tk2dSpriteCollectionSize(); }
}

[RequireComponent(typeof(MeshRenderer)), RequireComponent(typeof(MeshFilter))]
public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData collection;
    public int _spriteId;
    public Vector3 _scale = Vector3.one;
    public Color _color = Color.white;
    public int renderLayer;
    public int SortingOrder;
    public Mesh meshColliderMesh;

    public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }
    public tk2dSpriteCollectionData collectionInst { get { return collection; } }
    public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public Color color { get { return _color; } set { _color = value; UpdateColors(); } }
    public float alpha { get { return _color.a; } set { Color c = _color; c.a = value; color = c; } }
    public tk2dSpriteDefinition CurrentSprite
    {
        get { return collection != null && _spriteId >= 0 && _spriteId < collection.Count ? collection.definitions[_spriteId] : null; }
    }
    /// The name of the sprite shown, or "" when none is.
    public string SpriteName { get { return CurrentSprite == null ? "" : CurrentSprite.name; } }

    public void SetSprite(string name) { SetSprite(collection, name); }
    public void SetSprite(int id) { _spriteId = id; Build(); }
    public void SetSprite(tk2dSpriteCollectionData newCollection, string name)
    {
        if (newCollection == null) newCollection = collection ?? new GameObject("collection").AddComponent<tk2dSpriteCollectionData>();
        collection = newCollection;
        _spriteId = collection.GetSpriteIdByName(name);
        Build();
    }
    public void SetSprite(tk2dSpriteCollectionData newCollection, int id) { collection = newCollection; SetSprite(id); }

    /// <summary>
    /// Always a unit box at the origin times scale, whatever the sprite or its position. The 2D
    /// Toolkit returns the bounds of the current sprite's mesh instead.
    /// </summary>
    public Bounds GetBounds() { return new Bounds(Vector3.zero, Vector3.Scale(Vector3.one, _scale)); }
    public static Bounds AdjustedMeshBounds(Bounds b, int renderLayer) { return b; }
    public int GetNumVertices() { return 4; }
    /// <summary>
    /// SetColors writes nothing into dest, and CreateCollider makes no collider. In the 2D Toolkit,
    /// the first fills in the vertex colours and the second builds the sprite's collider.
    /// </summary>
    public void SetColors(Color32[] dest) { }
    public void CreateCollider() { }
    public void ForceCreateCollider() { CreateCollider(); }
    public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData collection, int spriteId) where T : tk2dBaseSprite
    {
        T sprite = go.AddComponent<T>();
        sprite.collection = collection;
        sprite._spriteId = spriteId;
        return sprite;
    }
    public static T AddComponent<T>(GameObject go, tk2dSpriteCollectionData collection, string spriteName) where T : tk2dBaseSprite
    {
        return AddComponent<T>(go, collection, collection == null ? 0 : collection.GetSpriteIdByName(spriteName));
    }
    public static GameObject CreateFromTexture<T>(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor) where T : tk2dBaseSprite
    {
        var go = new GameObject(texture == null ? "sprite" : texture.name);
        go.AddComponent<T>();
        return go;
    }

    protected virtual void Awake() { }
    public virtual void Build() { }
    public virtual void ForceBuild() { Build(); }
    protected virtual void UpdateGeometry() { }
    protected virtual void UpdateColors() { }
    protected virtual void UpdateVertices() { }
    protected virtual void UpdateMaterial() { }
    protected virtual int GetCurrentVertexCount() { return 4; }
    public virtual void ReshapeBounds(Vector3 dMin, Vector3 dMax) { }
    protected virtual void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents) { }
}

public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dClippedSprite : tk2dBaseSprite { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public void Commit() { }
    /// <summary>
    /// Estimates 10 units of width per character and a height of 20 for any font. The 2D Toolkit
    /// measures the actual glyphs of the string instead.
    /// </summary>
    public Bounds GetEstimatedMeshBoundsForString(string str) { return new Bounds(Vector3.zero, new Vector3((str ?? "").Length * 10f, 20f, 0f)); }
}

/// Button states of the project's patched sprite button; a disabled button's UI item takes no clicks.
public class tk2dSpriteButton : MonoBehaviour
{
    public enum eButtonState { kNormal, kDisabled, SoundOn, SoundOff }
    eButtonState state = eButtonState.kNormal;
    public eButtonState ButtonState
    {
        get { return state; }
        set
        {
            state = value;
            tk2dUIItem item = GetComponent<tk2dUIItem>();
            if (item != null) item.enabled = value != eButtonState.kDisabled;
        }
    }
}

public class tk2dOpacityAdapter : MonoBehaviour
{
    public Color opacity = Color.white;
}

/// A clickable UI item: raises OnDown, OnUp, OnClick and sends its messages to sendMessageTarget with itself as argument.
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";

    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action OnHoverOver;
    public event Action OnHoverOut;
    public event Action<tk2dUIItem> OnClickUIItem;

    /// Simulates a press and release on the item; false when the item takes no clicks (a disabled collider is never hit).
    public bool SimulateClick()
    {
        if (!enabled || !gameObject.activeInHierarchy || GetComponent<Collider>() is Collider hit && !hit.enabled) return false;
        Raise(OnDown, SendMessageOnDownMethodName);
        Raise(OnUp, SendMessageOnUpMethodName);
        Raise(OnClick, SendMessageOnClickMethodName);
        if (OnClickUIItem != null) OnClickUIItem(this);
        Raise(OnRelease, SendMessageOnReleaseMethodName);
        return true;
    }

    public void SimulateDown() { if (enabled) Raise(OnDown, SendMessageOnDownMethodName); }
    public void SimulateUp() { if (enabled) { Raise(OnUp, SendMessageOnUpMethodName); Raise(OnRelease, SendMessageOnReleaseMethodName); } }
    public void HoverOver() { if (OnHoverOver != null) OnHoverOver(); }
    public void HoverOut() { if (OnHoverOut != null) OnHoverOut(); }

    void Raise(Action ev, string method)
    {
        if (ev != null) ev();
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
    public GameObject sendMessageTarget;

    protected void DoSendMessage(string method, object param)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, param, SendMessageOptions.RequireReceiver);
    }

    protected tk2dUIItem Item { get { return uiItem != null ? uiItem : (uiItem = GetComponent<tk2dUIItem>()); } }
}

/// A toggle: a click flips IsOn and sends SendMessageOnToggleMethodName with itself.
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    public GameObject onStateGO;
    public GameObject offStateGO;
    public string SendMessageOnToggleMethodName = "";
    public event Action<tk2dUIToggleButton> OnToggle;
    bool isOn;

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value) return;
            isOn = value;
            if (onStateGO != null) onStateGO.SetActive(isOn);
            if (offStateGO != null) offStateGO.SetActive(!isOn);
            if (OnToggle != null) OnToggle(this);
            DoSendMessage(SendMessageOnToggleMethodName, this);
        }
    }

    void OnEnable() { if (Item != null) Item.OnClick += Toggle; }
    void OnDisable() { if (Item != null) Item.OnClick -= Toggle; }
    void Toggle() { IsOn = !IsOn; }
}

/// A scrollbar with a value from 0 to 1; a change sends SendMessageOnScrollMethodName with itself.
public class tk2dUIScrollbar : tk2dUIBaseItemControl
{
    public string SendMessageOnScrollMethodName = "";
    public event Action<tk2dUIScrollbar> OnScroll;
    float value;

    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (Mathf.Approximately(v, this.value)) return;
            this.value = v;
            if (OnScroll != null) OnScroll(this);
            DoSendMessage(SendMessageOnScrollMethodName, this);
        }
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    float value;
    public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
}

public class tk2dUITextInput : MonoBehaviour
{
    public string emptyDisplayText = "";
    public string Text = "";
}

public class tk2dCamera : MonoBehaviour
{
    static tk2dCamera instance;
    public static tk2dCamera Instance { get { return instance; } }
    public float ZoomFactor = 1f;
    public Vector2 NativeResolution = new Vector2(1366, 768);
    public Vector2 TargetResolution = new Vector2(1366, 768);
    void Awake() { instance = this; }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Vector2 AnchorOffsetPixels;
}
