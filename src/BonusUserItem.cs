/*
 * Fills one bonus user row from a BonusUser, looking up its child labels and image on every
 * SetItem call and starting an avatar load only for a non-empty avatar string.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUserItem : MonoBehaviour
{
	private Text lblNickname;

	private Text lblNumber;

	private Text lblMoney;

	private Image avater;

	private void Start()
	{
	}

	public void SetItem(BonusUser user)
	{
		lblNickname = base.transform.GetChild<Text>(StringDecoder.bhzl("C2JsTmlja25hbWU="));
		lblNumber = base.transform.GetChild<Text>(StringDecoder.bhzl("C2JsTnVtYmVy"));
		lblMoney = base.transform.GetChild<Text>(StringDecoder.bhzl("C2JsTW9uZXk="));
		avater = base.transform.GetChild<Image>(StringDecoder.bhzl("CnNkay9hdmF0ZXI="));
		lblNickname.text = user.nickname;
		lblNumber.text = StringDecoder.bhzl("Vg==");
		lblMoney.text = user.day_reward;
		if (user.avatar != "")
		{
			StartCoroutine(Utils.LoadIcon(avater, user.avatar));
		}
	}
}
