// Stand-in for TextMesh Pro's text components and font asset, written for this project: text, font and material state only, it draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // A blank font asset; Resources.Load names it after its path's last part (e.g. "1SDF").
    public class TMP_FontAsset : ScriptableObject
    {
        private static TMP_FontAsset s_Default;
        private Material m_Material;

        internal static TMP_FontAsset defaultFontAsset
        {
            get
            {
                if (s_Default == null)
                {
                    s_Default = CreateInstance<TMP_FontAsset>();
                    s_Default.name = "LiberationSans SDF";
                }
                return s_Default;
            }
        }

        // The font's own material, "<font> Material", with TextMesh Pro's defaults.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader.Find("TextMeshPro/Distance Field"));
                    m_Material.name = name + " Material";
                    m_Material.SetColor("_FaceColor", Color.white);
                    m_Material.SetColor("_OutlineColor", Color.black);
                    m_Material.SetFloat("_OutlineWidth", 0f);
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;

        // The shared material and the instance made from it. A clone (whose fields Instantiate copies)
        // finds the original's state and takes its own copy of it, as Unity's clone would.
        private sealed class MaterialState
        {
            public TMP_Text owner;
            public Material shared;
            public Material instance;
        }

        private MaterialState m_materials;

        private MaterialState Materials
        {
            get
            {
                if (m_materials == null || !ReferenceEquals(m_materials.owner, this))
                {
                    MaterialState original = m_materials;
                    m_materials = new MaterialState { owner = this };
                    if (original != null)
                    {
                        m_materials.shared = original.shared;
                        if (original.instance != null && original.shared == original.instance)
                        {
                            m_materials.instance = new Material(original.instance);
                            m_materials.shared = m_materials.instance;
                        }
                    }
                }
                return m_materials;
            }
        }

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        // A different font brings back its own material; fontMaterial then makes a new instance of it.
        // No font means TextMesh Pro's default one, as in Unity.
        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set
            {
                if (m_fontAsset == value && value != null)
                {
                    return;
                }
                m_fontAsset = value != null ? value : TMP_FontAsset.defaultFontAsset;
                Materials.shared = null;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_fontAsset == null)
            {
                m_fontAsset = TMP_FontAsset.defaultFontAsset;
            }
        }

        public virtual Material fontSharedMaterial
        {
            get { return Materials.shared != null ? Materials.shared : (m_fontAsset != null ? m_fontAsset : TMP_FontAsset.defaultFontAsset).material; }
            set { Materials.shared = value; }
        }

        // An instance of the shared material, named e.g. "1SDF Material (Instance)", made on first use.
        public virtual Material fontMaterial
        {
            get
            {
                MaterialState state = Materials;
                Material shared = fontSharedMaterial;
                if (state.instance == null || state.instance != shared)
                {
                    state.instance = new Material(shared);
                    state.instance.name = shared.name + " (Instance)";
                }
                state.shared = state.instance;
                return state.instance;
            }
            set { Materials.shared = value; }
        }

        public override Material material
        {
            get { return fontSharedMaterial; }
            set { fontSharedMaterial = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
