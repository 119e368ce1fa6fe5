/*
 * Holds one gift popup's widgets; DeleteSelf destroys its GameObject, and each Awake overwrites
 * Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPopup : MonoBehaviour {

	public static GiftPopup Instance;

	public Text userName;
	public Image userPic;
	public Text giftStar;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	public void DeleteSelf()
	{
		Destroy(gameObject);
	}
}
