/*
 * Holds inspector-assigned lists of arena and car objects behind a static singleton. A second
 * instance removes only its own component and keeps the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ARENAS : MonoBehaviour
{
  
    
    public List<GameObject> arenas;
    public List<GameObject> cars;
    

    #region Singleton
    private static ARENAS _main = null;
    public static ARENAS main => _main;

    void Awake()
    {
        if (!_main)
        {
            _main = this;
        }
        else Destroy(this);
    }
	#endregion

	
}
