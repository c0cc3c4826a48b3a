using UnityEngine;

public class Common : MonoBehaviour
{
    /// <summary>
    /// Shared between the menu and game scenes so the sound choice outlasts scene loads.
    /// </summary>
    public static bool IsSoundPlay = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
