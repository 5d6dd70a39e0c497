using UnityEngine;

/// <summary>
/// Senses the interior (a trigger tagged "Interior") the player stands in; interior ambience is
/// only heard inside one.
/// </summary>
public class InteractionSensor : MonoBehaviour
{
    public Collider _currentInterior;

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Interior"))
            _currentInterior = other;
    }

    public void OnTriggerExit(Collider other)
    {
        if (other == _currentInterior)
            _currentInterior = null;
    }
}
