/*
 * Handles one stage made of parts under its "solid" child, and breaks it apart once the ball drops
 * below it or DestroyStage is called. The first DestroyStage call awards score, money and sound
 * once. Every later call, which Update makes each frame, moves and spins the parts until the stage
 * is hidden after three seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour
{
    // Arrays
    List<Transform> parts, partsMesh, partsCollider;
    List<Vector3> partDir, partRot;

    // Reference
    Transform ball;

    // Value
    float deactivate;
    /// <summary>
    /// Set on the first DestroyStage call; it guards the one-time scoring and makes Update call
    /// DestroyStage every frame afterwards.
    /// </summary>
    bool reparent;

    #region Unity callback functions

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        ball = CommonScript.i.gameController.tBall;
        InitParts();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    void InitParts()
    {
        parts = new List<Transform>();
        partsMesh = new List<Transform>();
        partsCollider = new List<Transform>();
        partDir = new List<Vector3>();
        partRot = new List<Vector3>();
        foreach (Transform items in transform.Find("solid"))
        {
            string layerName = LayerMask.LayerToName(items.gameObject.layer);
            parts.Add(items);
            if (layerName.Equals("trap"))
                items.Translate(Vector3.back * 0.001f);
            // partsMesh and partRot get one entry per part, so index x matches across parts,
            // partsMesh and partRot.
            partsMesh.Add(items.Find("mesh"));
            partRot.Add(new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), Random.Range(-100, 100)));
            foreach (Transform items2 in items)
                if (items2.gameObject.name.Equals("collider"))
                    partsCollider.Add(items2);
        }

    }

    float speed = -0.5f;

    // Update is called once per frame
    void Update()
    {
        if (ball.position.y < transform.position.y || reparent)
        {
            DestroyStage(false);
        }
    }

    #endregion

    #region Core Functions

    void DisableColliders()
    {
        for (int i = 0; i < partsCollider.Count; i++)
            partsCollider[i].gameObject.SetActive(false);
    }

    public void DestroyStage(bool smashed)
    {
        if (!reparent)
        {
            DisableColliders();
            transform.SetParent(CommonScript.i.gameController.myParent.transform);
            reparent = true;
            // At level 3 a smashed stage adds 8 points and a passed one adds 4.
            if (smashed)
                CommonScript.i.gameController.AddScore(2 * (CommonScript.i.gameController.level + 1));
            else
                CommonScript.i.gameController.AddScore(CommonScript.i.gameController.level + 1);
            if (smashed)
            {
                CommonScript.i.gameController.AddMoney(5);
                for (int x = 0; x < partsMesh.Count; x++)
                    partsMesh[x].gameObject.GetComponent<Renderer>().material = CommonScript.i.gameController.gameMaterial[GameController.MAT_DESTROYED];
            }
            CommonScript.i.SndStage(smashed);
            CommonScript.i.gameController.ballScript.stageCount++;
        }
        // Grows by 0.1 per call, not per second: from -0.5 it reaches 0 on the fifth call, so
        // parts first drift along their local back axis and then forward.
        speed += 0.1f;
        for (int x = 0; x < parts.Count; x++)
        {            
            parts[x].Translate((-parts[x].forward * 5f + -Vector3.back * speed * 4f) * Time.deltaTime);
            partsMesh[x].Rotate(partRot[x] * Time.deltaTime * 2f);
        }
        deactivate += Time.deltaTime;
        if (deactivate > 3f)
            gameObject.SetActive(false);
    }
    #endregion
}
