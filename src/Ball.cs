using UnityEngine;

/// <summary>
/// The ball: bounces on floor parts, smashes a ring after three passed without touching or after a
/// boost, loses on a trap and wins on the finish ring.
/// </summary>
public class Ball : MonoBehaviour
{
    [HideInInspector]
    public GameController gameController;
    [HideInInspector]
    public int stageCount;

    public float bounceSpeed = 5f;

    private Rigidbody rb;
    private Vector3 startPosition;
    private bool boosted;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        startPosition = transform.position;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (gameController.gameEnded)
        {
            return;
        }
        string layerName = LayerMask.LayerToName(collision.gameObject.layer);
        if (layerName.Equals("win"))
        {
            gameController.GameOver(true);
            // Raised after GameOver(true) and before SaveData, so the saved level is the next one.
            gameController.level++;
            gameController.SaveData();
            return;
        }
        // Checked before the trap test, so a smash or a boost breaks through a trap ring too.
        if (stageCount >= 3 || boosted)
        {
            // The hit collider must lie under a Stage, or this throws.
            collision.transform.GetComponentInParent<Stage>().DestroyStage(true);
            boosted = false;
            stageCount = 0;
            Bounce();
            return;
        }
        if (layerName.Equals("trap"))
        {
            rb.velocity = Vector3.zero;
            gameController.GameOver(false);
            return;
        }
        gameController.AddSplash(collision.contacts[0].point, collision.transform);
        stageCount = 0;
        Bounce();
    }

    void OnTriggerEnter(Collider other)
    {
        if (gameController.gameEnded)
        {
            return;
        }
        Boost();
        // Every trigger boosts once and is then switched off, so it cannot boost twice.
        other.gameObject.SetActive(false);
    }

    void Bounce()
    {
        rb.velocity = Vector3.up * bounceSpeed;
    }

    public void Restart()
    {
        transform.position = startPosition;
        rb.velocity = Vector3.zero;
        stageCount = 0;
        boosted = false;
    }

    public void ContinueRestart()
    {
        stageCount = 0;
        boosted = false;
        Bounce();
    }

    public void Boost()
    {
        boosted = true;
    }
}
