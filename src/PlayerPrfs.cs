using UnityEngine;

/// <summary>
/// Has no behaviour; attaching it changes nothing.
/// </summary>
public class PlayerPrfs : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

   
}
