using UnityEngine;

/// <summary>
/// Start and Update are empty, so this component adds no behaviour yet.
/// </summary>
public class UI_MENU_CONTROLLER : MonoBehaviour
{    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
