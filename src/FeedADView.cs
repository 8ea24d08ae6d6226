using Redpack;
using UnityEngine;
using UnityEngine.UI;

public class FeedADView : MonoBehaviour
{
    private bool isShow = false;

    //信息流广告的编号，对应字节的codeId，这里用1-4表示
    public int Index = 0;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While shown, the ad is re-placed every frame so the native view keeps following this
        // transform if it moves.
        if (isShow){
            
            PlatformBridge.GetInstance().PlaceView(CodeId, Index,this.transform.position);
            
        }
    }
    string CodeId = "";

    //显示广告
    public void ShowAD(string codeid)
    {
        CodeId = codeid;
      
        // Per-frame placement starts only if ShowAd reports success, so a failed show never sends
        // positions.
        if(AdManager.GetInstance().ShowAd(CodeId, this.transform.position, Index)){
            isShow = true;
        }
    }

    //主动隐藏广告
    public void HideAd()
    {
        isShow = false;
        AdManager.GetInstance().HideAd(CodeId);
    }
    
    //关闭广告
    public void CloseAd(){
        isShow = false;
        AdManager.GetInstance().CloseAd(CodeId);
    }
}
