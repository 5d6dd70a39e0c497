/*
 * Sets the texture filter mode on the image of every active GlobalGUItem found in the scene.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

public class VisualManager : MonoBehaviour
{
    public void Apply_FilteringMode(FilterMode _filterMode){

        var active_images = FindObjectsOfType<GlobalGUItem>();
        for (var i = 0; i < active_images.Length; ++i){
            active_images[i]._image.filterMode = _filterMode;
        }
    }
}
