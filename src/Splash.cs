using UnityEngine;

public class Splash : MonoBehaviour
{
    public MeshRenderer rend;
    [HideInInspector] public GameController gameController;

    #region Unity callback functions

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        // Lays the splash flat (90° about x) with a random twist of 0 to 359°, because the int
        // Random.Range excludes its maximum.
        transform.eulerAngles = new Vector3(90, 0, Random.Range(0, 360));
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Called when the object is set as active
    void OnEnable()
    {
    }

    // Update is called once per frame
    void Update()
    {        
    }

    #endregion

    public void SetColor(Color col)
    {
        // Halves every channel, alpha included, so white becomes (0.5, 0.5, 0.5, 0.5). Reading
        // rend.material gives this renderer its own material instance.
        rend.material.SetColor("_TintColor", col * 0.5f);
    }

    public void SetMaterial(Material mat)
    {
        rend.material = mat;
    }
}
