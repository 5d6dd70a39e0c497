using UnityEngine;

/// <summary>
/// Parameters of a skill's ground indicator; its effect renderer keeps the MouseWorldPosition
/// marker active.
/// </summary>
public class SkillIndicator_Parameters : MonoBehaviour
{
    public Renderer _renderFX;
}
