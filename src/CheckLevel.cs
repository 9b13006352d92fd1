/*
 * When the scene starts, removes this object if LOADING.main is set; otherwise loads the
 * "Launcher" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckLevel : MonoBehaviour
{
    private void Start()
    {
        Check();
    }

    void Check()
    {
        if (LOADING.main != null)
        {
            Destroy(gameObject);
        }
        else SceneManager.LoadScene("Launcher");
    }

}
