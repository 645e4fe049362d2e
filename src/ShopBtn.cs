/*
 * Drives one skin tile in the shop: it spins the skin mesh and picks the sprite, price label and
 * depth from this skin's entry in the shared playerSkinValue array. In that array, 0 and 4 mark
 * priced skins and 1 and 2 unpriced ones, with 4 and 2 meaning selected. Select moves the selected
 * mark to this skin and asks the affected tiles in btnScript to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopBtn : MonoBehaviour
{
    /// <summary>
    /// Index into the shared skin arrays; it stays 0 until SetId is called.
    /// </summary>
    int id;
    int state;
    public Sprite[] img;
    public Image btnImage;
    public Text price;

    public GameObject model;
    public MeshFilter mesh;
    float rotateAngle;

    // Start is called before the first frame update
    void Start()
    {        
    }

    // Update is called once per frame
    void Update()
    {
        // The selected skin turns at 50 degrees per second on each axis, the others at 10.
        if (CommonScript.i.gameController.skinSelected == id)
            rotateAngle = Time.deltaTime * 50f;
        else
            rotateAngle = Time.deltaTime * 10f;
        model.transform.Rotate(rotateAngle, rotateAngle, rotateAngle);
    }

    /// <summary>
    /// The index is stored first because UpdateValues and the mesh and scale lookups all read it.
    /// </summary>
    public void SetId(int _id)
    {
        id = _id;
        UpdateValues();
        mesh.mesh = CommonScript.i.gameController.skinMesh[_id];
        model.transform.localScale = Vector3.one * CommonScript.i.gameController.shopSkinScale[id];
    }

    public void Click()
    {
        Select();
    }

    public void Select()
    {
        if (CommonScript.i.playerSkinValue[id] == 1)
        {
            // Demotes the first selected entry found (2 back to 1, 4 back to 0) and marks this
            // skin 2; if no entry is 2 or 4, the loop changes nothing.
            for (int i = 0; i < CommonScript.i.playerSkinValue.Length; i++)
            {
                if (CommonScript.i.playerSkinValue[i] == 2 || CommonScript.i.playerSkinValue[i] == 4)
                {
                    CommonScript.i.playerSkinValue[i] = CommonScript.i.playerSkinValue[i] == 2 ? 1 : 0;
                    CommonScript.i.playerSkinValue[id] = 2;
                    CommonScript.i.gameController.btnScript[i].UpdateValues();
                    CommonScript.i.gameController.btnScript[id].UpdateValues();
                    break;
                }
            }
            CommonScript.i.gameController.shopConfirmBtn.sprite = CommonScript.i.gameController.btnPlayImg[0];
            CommonScript.i.gameController.txtShopPrice.gameObject.SetActive(false);
        }
        else if (CommonScript.i.playerSkinValue[id] == 0)
        {

            // Same swap, but this skin becomes 4, and the confirm button takes the second image
            // and shows the price.
            for (int i = 0; i < CommonScript.i.playerSkinValue.Length; i++)
            {
                if (CommonScript.i.playerSkinValue[i] == 2 || CommonScript.i.playerSkinValue[i] == 4)
                {
                    CommonScript.i.playerSkinValue[i] = CommonScript.i.playerSkinValue[i] == 2 ? 1 : 0;
                    CommonScript.i.playerSkinValue[id] = 4;
                    CommonScript.i.gameController.btnScript[i].UpdateValues();
                    CommonScript.i.gameController.btnScript[id].UpdateValues();
                    break;
                }
            }
            CommonScript.i.gameController.shopConfirmBtn.sprite = CommonScript.i.gameController.btnPlayImg[1];
            CommonScript.i.gameController.txtShopPrice.gameObject.SetActive(true);
            CommonScript.i.gameController.txtShopPrice.text = CommonScript.i.playerSkinPrice[id].ToString();
        }
        // Runs in every state, so clicking a tile that is already 2 or 4 only reassigns
        // skinSelected.
        CommonScript.i.gameController.skinSelected = id;
    }

    public void UpdateValues()
    {
        state = CommonScript.i.playerSkinValue[id];
        if (state == 0)
        {
            btnImage.sprite = img[state];
            price.gameObject.SetActive(true);
            price.text = CommonScript.i.playerSkinPrice[id].ToString();
            // Vector3.back * -40 is (0, 0, 40), so priced models sit 40 units forward while
            // unpriced ones go to (0, 0, -40).
            model.transform.localPosition = Vector3.back * -40f;
        }
        else if (state == 4)
        {
            btnImage.sprite = img[2];
            price.gameObject.SetActive(true);
            price.text = CommonScript.i.playerSkinPrice[id].ToString();
            model.transform.localPosition = Vector3.back * -40f;
        }
        else
        {
            btnImage.sprite = img[state];
            price.gameObject.SetActive(false);
            model.transform.localPosition = Vector3.back * 40f;
        }
    }
}
