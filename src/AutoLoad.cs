/*
 * Handles the Q key for switching scenes around a bootstrap scene at build index 0. Outside the
 * bootstrap scene, Q reloads the active scene alone and then adds the bootstrap scene, but only if
 * index 0 is not already loaded. Inside it, Q unloads build index 0 when the scene at build index
 * 1 is active, or reloads the active scene and then unloads index 0 when index 1 is merely loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoLoad : MonoBehaviour
{
    [SerializeField] public bool isBootStrapScene;

    public void Update()
    {
        // Relevant to building the bootstrap scene.
        if(isBootStrapScene)
        {
            if(Input.GetKeyDown(KeyCode.Q)) 
            { 
                // In the bootstrap scene, Q does nothing unless build index 1 is the active scene
                // or is loaded.
                if(SceneManager.GetActiveScene().buildIndex == 1)
                {
                    LoadFromBootStrap();
                }
                else if(SceneManager.GetSceneByBuildIndex(1).isLoaded)
                { 
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single); 
                    LoadFromBootStrap();
                } 
            }
        } 
        else
        {
            if(Input.GetKeyDown(KeyCode.Q)) 
            { 
                if(!SceneManager.GetSceneByBuildIndex(0).isLoaded)
                {
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single); 
                    // Additive, so the bootstrap scene loads next to the freshly reloaded scene
                    // instead of replacing it.
                    SceneManager.LoadScene("_bootstrap scene", LoadSceneMode.Additive); 
                }
            }
        }
    }

    public void LoadFromBootStrap()
    {
        if(isBootStrapScene) 
        {
            // The argument is a build index, so this unloads the bootstrap scene itself; an
            // instance without isBootStrapScene only logs.
            SceneManager.UnloadSceneAsync(0);
        } 
        else 
        {
            Debug.Log("calling unload from autoload");
        }
    }
}
