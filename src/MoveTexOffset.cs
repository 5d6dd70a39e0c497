/*
 * Scrolls a texture by adding uvAnimationRate × deltaTime to uvOffset every LateUpdate and writing
 * it to the named texture of one material, but only while the renderer is enabled.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class MoveTexOffset : MonoBehaviour
{
    public Renderer renderer;
    public int materialIndex = 0;
    public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
    public string textureName = "_MainTex";
    public Vector2 uvOffset = Vector2.zero;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LateUpdate()
    {
        uvOffset += (uvAnimationRate * Time.deltaTime);

        if (renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
        }
    }
}
