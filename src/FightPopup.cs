/*
 * Shows two DataFB entries side by side by copying their picture, name and score into the popup's
 * widgets.
 */
using UnityEngine;
using UnityEngine.UI;

public class FightPopup : MonoBehaviour
{
	public Image rank1Icon;
	public Text rank1Name;
	public Text rank1Score;
	public Image rank2Icon;
	public Text rank2Name;
	public Text rank2Score;

	// Use this for initialization
	void Start ()
	{
		
	}

	/// <summary>
	/// Copies the current sprite and text values from each entry.
	/// </summary>
	public	void	SetData(DataFB rank1, DataFB rank2)
	{
		rank1Icon.sprite = rank1.userPic.sprite;
		rank1Name.text = rank1.userName.text + "";
		rank1Score.text = rank1.score + "";

		rank2Icon.sprite = rank2.userPic.sprite;
		rank2Name.text = rank2.userName.text +"";
		rank2Score.text = rank2.score +"";
	}
}
