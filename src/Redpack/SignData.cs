/*
 * Shapes that the JSON replies for sign-in are read into, each a NetData subclass carrying its
 * payload in result: the award list of the week, the gold and day count after a daily claim, and
 * the gold granted for the sign-in video.
 */
namespace Redpack
{
    //签到奖励列表接口返回
    public class SignAwardsData : NetData
    {
        public SignAwardsInformation result;
    }
    public class SignAwardsInformation
    {
        public SignAward[] list;
    }
    public class SignAward
    {
        public int type; //1 = 现金
        public float money;
    }

    //签到接口返回
    public class SignData : NetData
    {
        public SignInformation result;
    }
    public class SignInformation
    {
        public int gold;
        public int sign_num; //已签到天数
    }

    //签到视频金币接口返回
    public class SignVideoData : NetData
    {
        public SignVideoInformation result;
    }
    public class SignVideoInformation
    {
        public int gold;
    }
}
