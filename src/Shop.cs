using UnityEngine;

/// <summary>
/// Has no behaviour of its own; the per-skin shop logic is in ShopBtn.
/// </summary>
public class Shop : MonoBehaviour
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
