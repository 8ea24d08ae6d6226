using UnityEngine;
using UnityEngine.UI;

public class itemPic : MonoBehaviour
{
    public Image image;
    public int num;
    // Start is called before the first frame update
    void Start()
    {
        // num is read once, at Start. Changing it later does not refresh the icon.
        FoodCfg cfg = LocalData.Shared.getFoodCfg(num);
        image.sprite = MainManager.ResourcesMgr.IconAtlas.GetSprite(cfg.sprite_name);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
