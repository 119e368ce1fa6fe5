/*
 * Keeps a chain of foreground strips laid out edge to edge, made of the base strip plus recycled
 * copies. The static relativeForeground holds the rightmost strip; each new strip is placed right
 * of it and then takes its place. ResetForegrounds builds the recycler on its first call, and
 * CreateForeground reads that recycler through the static self, so a reset has to run before any
 * strip asks for a replacement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelvoVel.Foundation;

public class Foregrounds : MonoBehaviour {

	public GameObject foregroundParent;
	public Foreground baseForeground;
	public static Foreground relativeForeground;

	private static Foregrounds self;
	public ObjectRecycler<Foreground> foregroundRecycler;

	private bool initialize;

	void Awake(){

		if (self == null) {

			self = this;

		}

	}

	public void ResetForegrounds(Sprite foregroundSprite = null){

		if (!initialize) {

			initialize = true;
			foregroundRecycler = new ObjectRecycler<Foreground> (foregroundParent, baseForeground);

		}

		Loop<Foreground> (foregroundRecycler.GetObjectList (), delegate(Foreground foreground) {
			foreground.SetActive(false);
		});

		relativeForeground = baseForeground;
		baseForeground.SetActive (true);
		if (foregroundSprite != null) {
			baseForeground.SetSprite (foregroundSprite);
		}

		// Only one recycled strip is placed after the base, so a reset shows two strips.
		for (int index = 0; index < 1; index++) {

			Foreground foreground = foregroundRecycler.GetFreeObject ();
			foreground.SetActive (true);
			foreground.SetPosition (relativeForeground);
			relativeForeground = foreground;
			if (foregroundSprite != null) {
				foreground.SetSprite (foregroundSprite);
			}

		}

		transform.position = VECTOR.V3_0;

	}

	public static void OnDestroyForeground(Foreground foreground){

		CreateForeground ();

	}

	static void CreateForeground(){

		Foreground foreground = self.foregroundRecycler.GetFreeObject ();
		// Height comes from the base strip, x from the current rightmost strip.
		foreground.SetPosition (self.baseForeground, relativeForeground);
		foreground.SetActive (true);
		relativeForeground = foreground;

	}

	public void Loop<T>(List<T> list, Action<T> run){

		for (int index = 0, count = list.Count; index < count; index++) {

			run(list [index]);

		}

	}

}
