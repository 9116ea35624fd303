// Stand-in for the Unity engine's Material and Shader: nothing is drawn; shader, render queue and textures are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        /// <summary>
        /// Unity also has a public constructor that takes a Shader; this stub can only copy an
        /// existing material.
        /// </summary>
        Material() { renderQueue = 2000; }

        public Material(Material source) : this()
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            foreach (KeyValuePair<string, Texture> pair in source.textures) textures[pair.Key] = pair.Value;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Vector4> globalVectors = new Dictionary<string, Vector4>();

        Shader() { }

        public static void SetGlobalVector(string propertyName, Vector4 vec) { globalVectors[propertyName] = vec; }
    }
}
