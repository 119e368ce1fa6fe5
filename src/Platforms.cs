/*
 * Lays out a chain of pooled platforms to the right, choosing a random gap, height step, size,
 * movement and ruby for each. As in Foregrounds, the static relativePlatform is the rightmost
 * platform and self is the first instance to wake, so ResetPlatforms must run before any
 * CreatePlatform call. Each new platform is linked from the previous one through nextplatform. A
 * reset shows the base plus three platforms, and every platform lost to the kill zone is replaced
 * by one new one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelvoVel.Foundation;

public class Platforms : MonoBehaviour {
	
	public GameObject platformParent;
	public Platform basePlatfrom;
	public static Platform relativePlatform;

	Vector3 largeSize = new Vector3 (0.5f, 0.7f, 0.5f);
	Vector3 mediumSize = new Vector3 (0.4f, 0.6f, 0.4f);
	Vector3 smallSize = new Vector3 (0.3f, 0.5f, 0.3f);

	float[] xOffset = new float[]{ 1.8f, 1f, 2.2f, 2.4f };
	float[] yOffset = new float[]{ 1.5f, 1f, 0.5f, 1.8f };

	private int nextRubyScore;

	public ObjectRecycler<Platform> platfromRecycler;

	private bool initialize;

	private static Platforms self;

	void Awake(){

		if (self == null) {

			self = this;

		}

	}

	public void ResetPlatforms(){
		
		if (!initialize) {

			initialize = true;
			platfromRecycler = new ObjectRecycler<Platform> (platformParent, basePlatfrom);

		}

		int score = (GameManager.didRevive) ? ScoreManager.GetLastScore () : 0;
		nextRubyScore = score + UnityEngine.Random.Range (5, 10);

		Loop<Platform> (platfromRecycler.GetObjectList (), delegate(Platform platform) {
			platform.SetActive(false);
		});

		relativePlatform = basePlatfrom;

		basePlatfrom.SetMovement (false);
		basePlatfrom.SetActive (true);
		basePlatfrom.SetScale (largeSize);
		basePlatfrom.ruby.SetActive (false);

		for (int index = 0; index < 3; index++) {
			
			CreatePlatform ();

		}

	}

	public static Platform CreatePlatform(){

		Platform platform = self.platfromRecycler.GetFreeObject ();
		// The tutorial always takes the last gap, 2.4, with no height step and no movement.
		int xRandom = (GameManager.isTutorial) ?  self.xOffset.Length - 1 : UnityEngine.Random.Range (0, self.xOffset.Length);

		if (GameManager.isTutorial) {
			
			platform.SetPosition (self.basePlatfrom, relativePlatform, self.xOffset [xRandom]);
			platform.SetMovement (false);

		} else {
			int yRandom = UnityEngine.Random.Range (0, self.yOffset.Length);
			platform.SetPosition (self.basePlatfrom, relativePlatform, self.xOffset [xRandom], self.yOffset [yRandom]);
			// Movement has a one in four chance; the mode is 1, 2 or 3, since integer Range
			// excludes the maximum.
			platform.SetMovement ((UnityEngine.Random.Range(0,4) == 0), UnityEngine.Random.Range (1,4));
		}
		platform.SetScale (self.GetSize ());
		platform.SetActive (true);

		platform.ruby.SetActive (self.IsRubyTime ());
		relativePlatform.nextplatform = platform;
		relativePlatform = platform;

		return platform;
	}

	public bool IsRubyTime(){

		int percent = UnityEngine.Random.Range (0, 100);
		// Range(0, 100) yields 0 to 99, so 0 through 25 is 26 values: a 26% chance.
		return (percent <= 25);

	}

	public Vector3 GetSize(){

		int sizeIndex = (GameManager.isTutorial) ? 0 : UnityEngine.Random.Range (0, 3);

		if (sizeIndex == 0) {

			return largeSize;

		} else if (sizeIndex == 1) {

			return mediumSize;

		} else {

			return smallSize;

		}

	}

	public static void OnDestroyPlatform(Platform platform){

		CreatePlatform ();

	}

	public void Loop<T>(List<T> list, Action<T> run){

		for (int index = 0, count = list.Count; index < count; index++) {

			run(list [index]);

		}

	}

}
