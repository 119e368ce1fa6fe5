/*
 * On start, picks one of three preset scale and anchored-position pairs for rect by matching the
 * main camera's aspect ratio to 16:9, 4:3 or 3:2; other aspects leave rect unchanged.
 */
using UnityEngine;

public class ForceResize : MonoBehaviour {


	public RectTransform rect;

	Camera cam;

	public Vector3 scaleIPhone4;
	public Vector3 ancorIPhone4;

	public Vector3 scaleIPhone5;
	public Vector3 ancorIPhone5;

	public Vector3 scaleIPad;
	public Vector3 ancorIPad;

	float iPhone_4_Aspect = 2f/3;
	float iPhone_5_Aspect = 0.5633803f;
	float iPhone_6_Aspect = 0.5622189f;
	float iPhone_6_Plus_Aspect = 0.5625f;
	float iPad_Aspect = 3f/4;

	float android_16_9_Aspect = 0.5625f;
	float android_4_3_Aspect = 3f/4;
	float android_3_2_Aspect = 2f/3;
	float android_8_5_Aspect = 0.625f;
	float android_5_3_Aspect = 0.6f;

	void Awake()
	{
		cam = Camera.main;
	}

	// Use this for initialization
	void Start () 
	{
		if(Approximately(cam.aspect, android_16_9_Aspect))
		{
			rect.localScale= scaleIPhone5;
			rect.anchoredPosition = ancorIPhone5;
		}
		else if(Approximately(cam.aspect, android_4_3_Aspect))
		{
			rect.localScale = scaleIPad;
			rect.anchoredPosition = ancorIPad;
		}
		else if(Approximately(cam.aspect, android_3_2_Aspect))
		{
			rect.localScale = scaleIPhone4;
			rect.anchoredPosition = ancorIPhone4;
		}
	}

	/// <summary>
	/// Matches within 0.05, so 16:9 (0.5625) covers 0.5125 to 0.6125, including 5:3 (0.6). The 4:3
	/// band (0.70 to 0.80) overlaps 3:2's (up to 0.7167), and 4:3 wins because Start tests it
	/// first.
	/// </summary>
	bool Approximately(float a, float b)
	{
		if(Mathf.Abs(a - b) > 0.05f)
		{
			return false;
		}

		return true;
	}
}
