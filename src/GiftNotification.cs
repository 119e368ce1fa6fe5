using UnityEngine;
using System.Collections;

/// <summary>
/// One persistent instance. Later copies destroy themselves in Awake.
/// </summary>
public class GiftNotification : MonoBehaviour {


	public GameObject GiftPopup;

	public static GiftNotification Instance;

	/// <summary>
	/// The number of popups waiting, so each waits 3 s longer than the one before it. The third of
	/// three at once waits 9 s.
	/// </summary>
	int count = 0;

	void Awake()
	{
		if(Instance == null){
			Instance = this;
			DontDestroyOnLoad(gameObject); }
		else
			Destroy(gameObject);
	}


	public	void	ShowGiftNotif(string name,Sprite image, int giftCount)
	{
		count ++;
		GiftPopup popUp = Instantiate (GiftPopup).GetComponent<GiftPopup> ();

		popUp.transform.SetParent (Instance.transform);

		popUp.transform.localScale = Vector3.one;
		popUp.transform.localPosition = Vector3.zero;
		popUp.transform.localEulerAngles = Vector3.zero;

		popUp.userName.text = name;
		popUp.userPic.sprite = image;
		popUp.giftStar.text = giftCount + ("");//메시지 집어넣기

		StartCoroutine(EnableGiftPopup(popUp.gameObject));

	}

	IEnumerator EnableGiftPopup(GameObject go)
	{
		yield return new WaitForSeconds(count * 3);
		count --;
		// The event fires even when the popup was destroyed before it could show.
		FBActionHandler.FireFBEvent(FB_EVENTS.GIFT_RECEIVE_SUCCESS);

		if(go)
			go.SetActive(true);
	}

	

}
