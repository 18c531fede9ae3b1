/*
 * Each frame shows the title image and base sprite chosen by the index color, so changing color
 * switches both; it must be a valid index into both arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowsChanger : MonoBehaviour
{
    public static ShadowsChanger instance;

    public Sprite[] titleSprites;
    public Sprite[] baseSprites;

    public Image titleImage;
    public SpriteRenderer baseRenderer;

    public int color;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {

        titleImage.sprite = titleSprites[color];
        baseRenderer.sprite = baseSprites[color];
    }
}
