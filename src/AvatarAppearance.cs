/*
 * Builds a player avatar's look by adding the 256-pixel tint ramps for uniform, skin and hair into
 * one texture, converting it to HSV, and giving it to private copies of each material that uses
 * one particular shader. Awake swaps renderers onto these copies, which are cached by the source
 * material's id. Each new tint texture is pushed to every copy, and hair and facial-hair prefabs
 * added later go through the same swap. Hair styles come from catalog prefabs loaded at run time,
 * and visibility switches every child renderer. OnDestroy frees the copies and the generated
 * texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvatarAppearance : MonoBehaviour {

    /// <summary>
    /// None is each enum's default; the texture path helpers load Blonde hair, Light01 skin or the
    /// Blue uniform in its place.
    /// </summary>
    public enum Hair {

        None,

        Black,
        Blonde,
        DarkBrown,
        LightBrown,
        Red,
    }

    public enum Skin {

        None,

        Dark01,
        Dark02,
        Light01,
        Light02,
        Tan01,
        Tan02,
    }

    public enum Uniform {
        
        None,

        Blue,
        Red,
    }

    public Transform skeletonRoot;
    public Transform head;

    public bool enableHair;

    private Hair _hair;                         // Backing field for hair property
    private Skin _skin;                         // Backing field for skin property
    private Uniform _uniform;                   // Backing field for uniform property
    private PlayerFacialHairType _facialHairType;
    private PlayerHairType _hairType;
    private GameObject hairObject;
    private GameObject facialHairObject;

    private Texture2D _texture;
    /// <summary>
    /// Keyed by the instance id of the original shared material, so renderers that shared one
    /// material also share one copy.
    /// </summary>
    private Dictionary<int, Material> materials = new Dictionary<int, Material>();

    private const string kShaderName = "TORRIFEN/PlayerBump3";
    private const string kTintTexturePropertyName = "_TintTex";
    private const int kTextureWidth = 256;
    private const string kTexturePrefix = "Textures/Avatar/RGB/";
    private const string kHairPrefix = kTexturePrefix + "Hair/Hair";
    private const string kSkinPrefix = kTexturePrefix + "Skin/Skin";
    private const string kUniformPrefix = kTexturePrefix + "Uniform/Uniform";

    private bool _isVisible = true;

    /// <summary>
    /// Each setter passes the other two current values to SetAppearance, which rebuilds the whole
    /// tint texture when anything changed.
    /// </summary>
    public Hair hair { 
        get { return _hair; }
        set { SetAppearance(_uniform, _skin, value); }
    }

    public Skin skin {
        get { return _skin; }
        set { SetAppearance(_uniform, value, _hair); }
    }

    public Uniform uniform {
        get { return _uniform; }
        set { SetAppearance(value, _skin, _hair); }
    }

    public PlayerHairType hairType {
        get {return _hairType;}
        set { SetHairType(value); }
    }

    public PlayerFacialHairType facialHairType {
        get {return _facialHairType;}
        set { SetFacialHairType(value); }
    }

    public bool isVisible {
        get { return _isVisible; }
        set { SetVisible(value); }
    }
    
    private void Awake() {
        ReplaceMaterials(gameObject);
    }

    private void OnDestroy() {
        foreach (var m in materials.Values) {
            Object.Destroy(m);
        }
        materials.Clear();
        if (_texture != null) {
            Object.Destroy(_texture);
            _texture = null;
        }
    }

#region Public Methods
    
    /// <summary>
    /// None is never returned.
    /// </summary>
    public static Skin GetRandomSkin() {
        return EnumHelper.GetRandomValueExcept(Skin.None);
    }
    
    /// <summary>
    /// Dark skins pick from two hair colors and tan skins from three; any other skin, including
    /// None, may get any hair color but None.
    /// </summary>
    public static Hair GetRandomHair(Skin skin) {
        switch (skin) {
        case Skin.Dark01:
        case Skin.Dark02:
            return RandomHelper.PickRandom(
                Hair.Black,
                Hair.DarkBrown
            );
        case Skin.Tan01:
        case Skin.Tan02:
            return RandomHelper.PickRandom(
                Hair.Black,
                Hair.DarkBrown,
                Hair.LightBrown
            );
        default:
            return EnumHelper.GetRandomValueExcept(Hair.None);
        }
    }

    /// <summary>
    /// Returns early when nothing changed, skipping the texture loads and rebuild.
    /// </summary>
    public void SetAppearance(Uniform uniform, Skin skin, Hair hair) {
        if (_uniform == uniform && _skin == skin && _hair == hair) {
            return;
        }
        _uniform = uniform;
        _skin = skin;
        _hair = hair;
        var tex = CreateTintTexture(uniform, skin, hair);
        SetTintTexture(tex);
    }


    /// <summary>
    /// Colors are set first; the hair setters then respawn a prefab only when the type differs from
    /// the current one.
    /// </summary>
    public void SetAppearance(Baseball.DAO.Results.PlayerBase player) {
        SetAppearance(GetUniformColor(player), GetSkinColor(player.skinTone), GetHairColor(player.hairColor));
        facialHairType = player.facialHairType;
        hairType = player.hairType;
    }

    /// <summary>
    /// During an active game session the uniform is Blue for players in the user's lineup and Red
    /// otherwise. Outside a session it is Blue when there is no session or no active user, Blue for
    /// the active user's team, and Red for anyone else.
    /// </summary>
    private static Uniform GetUniformColor(Baseball.DAO.Results.PlayerBase player) {
        if (ApplicationSession.Instance != null && ApplicationSession.Instance.activeGameSession != null) {
            if (GameLogic.IsPlayerInUserLineup(player)) {
                return Uniform.Blue;
            } else {
                return Uniform.Red;
            }
        } else if (ApplicationSession.Instance == null) {
            return Uniform.Blue;
        } else if (ApplicationSession.Instance.activeUser == null) {
            return Uniform.Blue;
        } else if (player.teamId == ApplicationSession.Instance.activeUser.team.id) {
            return Uniform.Blue;
        } else {
            return Uniform.Red;
        }
    }

    /// <summary>
    /// Tones not listed fall back to Light02, just as hair colors not listed fall back to Blonde
    /// below.
    /// </summary>
    private static Skin GetSkinColor(PlayerSkinTone playerSkinTone) {
        switch (playerSkinTone) {
            case PlayerSkinTone.Albino:
                return Skin.Light01;
            case PlayerSkinTone.Caucasian: 
                return Skin.Light02;
            case PlayerSkinTone.Dark:
                return Skin.Dark02;
            case PlayerSkinTone.Tan:
                return Skin.Tan01;
            case PlayerSkinTone.DarkTan: 
                return Skin.Tan02;
            case PlayerSkinTone.LightDark:
                return Skin.Dark01;
        }
        return Skin.Light02;
    }

    private static Hair GetHairColor(PlayerHairColor playerHairColor) {
        switch (playerHairColor) {
            case PlayerHairColor.Auburn:
                return Hair.Red;
            case PlayerHairColor.Black:
                return Hair.Black;
            case PlayerHairColor.Blonde:
                return Hair.Blonde;
            case PlayerHairColor.Brown:
                return Hair.LightBrown;
            case PlayerHairColor.DarkBrown:
                return Hair.DarkBrown;
        }
        return Hair.Blonde;
    }

    public void SetTintTextures(params Texture2D[] textures) {
        var tex = CreateTintTexture(textures);
        SetTintTexture(tex);
    }

#endregion

#region Private Methods

    /// <summary>
    /// The previous generated texture is destroyed before the new one is stored; materials created
    /// later receive it in ReplaceMaterials.
    /// </summary>
    private void SetTintTexture(Texture2D tex) {
        if (_texture != null) {
            Object.Destroy(_texture);
            _texture = null;
        }
        _texture = tex;
        foreach (var m in materials.Values) {
            m.SetTexture(kTintTexturePropertyName, tex);
        }
    }

    /// <summary>
    /// Only renderers whose shared material uses kShaderName are changed. Writing the copy back to
    /// sharedMaterial points the renderer at this component's own material, so tint changes do not
    /// reach other avatars.
    /// </summary>
    private void ReplaceMaterials(GameObject go) {
        var renderers = go.GetComponentsInChildren<Renderer>();
        foreach (var r in renderers) {

            var sm = r.sharedMaterial;
            if (sm == null || sm.shader == null || sm.shader.name != kShaderName) {
                continue;
            }
            Material m = null;
            if (!materials.TryGetValue(sm.GetInstanceID(), out m)) {
                m = new Material(sm);
                if (_texture != null) {
                    m.SetTexture(kTintTexturePropertyName, _texture);
                }
                materials[sm.GetInstanceID()] = m;
            }
            r.sharedMaterial = m;
        }
    }


    private static string GetHairTexturePath(Hair h) {
        if (h == Hair.None) {
            h = Hair.Blonde;
        }
        return kHairPrefix + h;
    }

    private static string GetSkinTexturePath(Skin s) {
        if (s == Skin.None) {
            s = Skin.Light01;
        }
        return kSkinPrefix + s;
    }

    private static string GetUniformTexturePath(Uniform u) {
        if (u == Uniform.None) {
            u = Uniform.Blue;
        }
        return kUniformPrefix + u;
    }

    /// <summary>
    /// Part textures are loaded, combined and then unloaded, since only their pixels are kept; a
    /// missing part is logged and skipped when combining.
    /// </summary>
    private static Texture2D CreateTintTexture(Uniform u, Skin s, Hair h) {
        var textures = LoadTextures(
            GetUniformTexturePath(u),
            GetSkinTexturePath(s),
            GetHairTexturePath(h)
        );
        var tex = CreateTintTexture(textures);
        UnloadTextures(textures);
        return tex;
    }

    private static Texture2D CreateTintTexture(Texture2D[] textures) {
        var combinedPixels = CombinePixels(textures);
        ConvertRgbToHsvInPlace(combinedPixels);
        return CreateTintTexture(combinedPixels);
    }
    
    /// <summary>
    /// A 256x1 texture with point filtering, so ramp entries are not blended; the second true in
    /// Apply frees the CPU copy, so its pixels cannot be read back.
    /// </summary>
    private static Texture2D CreateTintTexture(Color32[] pixels) {
        var tex = new Texture2D(kTextureWidth, 1, TextureFormat.RGB24, false);
        tex.filterMode = FilterMode.Point;
        tex.SetPixels32(pixels);
        tex.Apply(true, true);
        return tex;
    }

    private static Texture2D[] LoadTextures(params string[] paths) {
        var c = paths.Length;
        var textures = new Texture2D[c];
        for (var i = 0; i < c; ++i) {
            textures[i] = Resources.Load<Texture2D>(paths[i]);
            if (textures[i] == null) {
                Debug.LogError("Unable to find texture resource: " + paths[i]);
            }
        }
        return textures;
    }

    private static void UnloadTextures(Texture2D[] textures) {
        foreach (var t in textures) {
            if (t != null) {
                Resources.UnloadAsset(t);
            }
        }
    }

    /// <summary>
    /// Adds the RGB channels of each usable texture pixel by pixel, skipping null textures and
    /// those not 256 wide. Channels are bytes, so a sum above 255 wraps, and alpha stays 0. Sources
    /// must be readable for GetPixels32.
    /// </summary>
    public static Color32[] CombinePixels(Texture2D[] textures) {
        var pixels = new Color32[kTextureWidth];
        foreach (var t in textures) {
            if (t == null) {
                continue;
            }
            if (t.width != kTextureWidth) {
                Debug.LogError("Ignoring texture with incorrect width: " + t.width);
                continue;
            }
            var src = t.GetPixels32();
            for (var i = 0; i < kTextureWidth; ++i) {
                var c = src[i];
                pixels[i].r += c.r;
                pixels[i].g += c.g;
                pixels[i].b += c.b;
            }
        }
        return pixels;
    }

    /// <summary>
    /// Overwrites each of the 256 entries, unlike ConvertRgbToHsv below, which leaves its input
    /// unchanged and returns a new array.
    /// </summary>
    private static void ConvertRgbToHsvInPlace(Color32[] c) {
        for (var i = 0; i < kTextureWidth; ++i) {
            c[i] = ColorHelper.ConvertRgbToHsv(c[i]);
        }
    }

    private static Color32[] ConvertRgbToHsv(Color32[] c) {
        var n = new Color32[kTextureWidth];
        for (var i = 0; i < kTextureWidth; ++i) {
            n[i] = ColorHelper.ConvertRgbToHsv(c[i]);
        }
        return n;
    }

    /// <summary>
    /// Destroys the old hair at once, loads the catalog on each call, and attaches the new prefab
    /// under head with a fixed rotation. Its materials are then swapped, and it is shown only when
    /// visible and active only when enableHair is set. A null prefab leaves no hair object.
    /// </summary>
    private void SetHairType(PlayerHairType hairType) {
        if (hairType == _hairType) {
            return;
        }
        if (hairObject != null) {
            DestroyImmediate(hairObject);
            hairObject = null;
        }
        _hairType = hairType;
        
        var catalogGo = ResourceLoader.Load<GameObject>("Render/AvatarHairCatalog");
        var catalog = catalogGo.GetComponent<AvatarHairCatalog>();
        var prefab = catalog.GetPrefab(hairType);
        if (prefab != null) {
            hairObject = NGUITools.AddChild(head.gameObject, prefab);
            hairObject.transform.localEulerAngles = new Vector3(-90f, 90f, 0f);
            ReplaceMaterials(hairObject);
            hairObject.renderer.enabled = _isVisible;
            hairObject.SetActive(enableHair);
        }
    }

    /// <summary>
    /// The facial hair is attached to this object, and its skinned mesh is retargeted onto
    /// skeletonRoot. Its own Root armature is then destroyed because the mesh now follows the
    /// avatar's bones. The mesh renderer's layer is set to this object's layer so it renders with
    /// the avatar.
    /// </summary>
    private void SetFacialHairType(PlayerFacialHairType facialHairType) {
        if (facialHairType == _facialHairType) {
            return;
        }
        if (facialHairObject != null) {
            DestroyImmediate(facialHairObject);
            facialHairObject = null;
        }
        _facialHairType = facialHairType;
        
        var catalogGo = ResourceLoader.Load<GameObject>("Render/AvatarFacialHairCatalog");
        var catalog = catalogGo.GetComponent<AvatarFacialHairCatalog>();
        var prefab = catalog.GetPrefab(facialHairType);
        if (prefab != null) {
            facialHairObject = NGUITools.AddChild(gameObject, prefab);
            var renderer = facialHairObject.GetComponentInChildren<SkinnedMeshRenderer>();
            SkinnedMeshRendererHelper.Retarget(renderer, skeletonRoot);
            renderer.gameObject.layer = gameObject.layer;
            renderer.enabled = _isVisible;
            var armature = facialHairObject.transform.Find("Root");
            Destroy(armature.gameObject);
            ReplaceMaterials(facialHairObject);
        }
    }

    /// <summary>
    /// Includes inactive renderers, so children hidden now stay hidden when later activated;
    /// nothing happens when the value is unchanged.
    /// </summary>
    private void SetVisible(bool isVisible) {
        if (isVisible != _isVisible) {
            foreach (var r in GetComponentsInChildren<Renderer>(true)) {
                r.enabled = isVisible;
            }
            _isVisible = isVisible;
        }
    }
    
#endregion
}
