// Stand-in for UnityEngine's Material and Shader: a material keeps the shader and the property
// values set on it; Shader.Find gives a shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for a shader name it cannot find; this stub makes a shader for any
        /// name.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object
    {
        Shader m_shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { m_shader = shader; }

        public Material(Material source)
        {
            m_shader = source.m_shader;
            name = source.name;
            foreach (KeyValuePair<string, float> p in source.floats) floats[p.Key] = p.Value;
            foreach (KeyValuePair<string, Color> p in source.colors) colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, Texture> p in source.textures) textures[p.Key] = p.Value;
        }

        public Shader shader { get { return m_shader; } set { m_shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetInt(string name, int value) { floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color v; return colors.TryGetValue(name, out v) ? v : new Color(); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture v; return textures.TryGetValue(name, out v) ? v : null; }
    }
}
