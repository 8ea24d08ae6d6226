using UnityEngine;

namespace Redpack
{
    /// <summary>
    /// 签到界面: the seven-day list, with one mark per day that shows once the day is signed.
    /// </summary>
    public class UI_Sign : PanelBase
    {
        public GameObject[] signedMarks;

        /// <summary>
        /// Redraws the list with the first sign_num days marked as signed.
        /// </summary>
        public void SignListRefresh(int sign_num)
        {
            for (int i = 0; i < signedMarks.Length; i++)
            {
                signedMarks[i].SetActive(i < sign_num);
            }
        }
    }
}
