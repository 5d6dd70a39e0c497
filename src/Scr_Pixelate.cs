using UnityEngine;

public class Scr_Pixelate : MonoBehaviour
{
    [SerializeField] public Material m_mat;

    // Start is called before the first frame update
    public void Start()
    {
        
    }

    /// <summary>
    /// Unity calls this once the attached camera has rendered each frame.
    /// </summary>
    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, m_mat);
    }
}
