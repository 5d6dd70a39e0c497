using UnityEngine;

/// <summary>Looks of a creep: the model placed under its object and the scale it grows to.</summary>
[System.Serializable]
public class GeneralCreepVisual
{
    public GameObject i_model;
    public Vector3 _creepScale = Vector3.one;
}
