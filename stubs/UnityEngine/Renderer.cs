// Stand-in for Unity's engine (UnityEngine): nothing is drawn. Its bounds are a unit box at the
// object's position, scaled as the object is, so layout code has sizes to work with.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        [SerializeField]
        Material m_SharedMaterial = new Material();
        Material m_Material;

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; }
        }

        /// <summary>
        /// The renderer's own copy of the shared material, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                    if (m_SharedMaterial != null)
                        m_Material.color = m_SharedMaterial.color;
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }
}
