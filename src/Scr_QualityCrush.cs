/*
 * Runs a full-screen image pass through a material built from the assigned shader, passing it a
 * resolution vector and the colorResolution value. Start must create the material before
 * OnRenderImage uses it. While autoResolution is set, Update resizes the vector from the main
 * camera each frame.
 */
using UnityEngine;

public class Scr_QualityCrush : MonoBehaviour
{
    public Shader imageEffect;
    public bool autoResolution=true;
    public Vector2 screenResolution;
    public float colorResolution=32;
    public bool _7GenRes;
    public Material m_mat;
    public void Start()
    {
        m_mat = new Material(imageEffect);
    }
    public void Update()
    {
        if (autoResolution)
        {
            if (_7GenRes)
            {
                screenResolution = new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight);
            }
            else
            {
                // Integer division drops any remainder before the Vector2 is built, so 1920x1080
                // gives 480x270 and 1921 also gives 480.
                screenResolution = new Vector2(Camera.main.pixelWidth / 4, Camera.main.pixelHeight / 4);
            }
        }
        
        
    }
    public void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // Both values are set every frame, so Inspector edits and Update's resizing reach the
        // shader.
        m_mat.SetVector("_ScreenResolution", screenResolution);
        m_mat.SetFloat("_ColorResolution", colorResolution);
        Graphics.Blit(src, dest, m_mat);
    }
}
