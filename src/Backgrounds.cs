/*
 * Keeps a chain of background tiles drawn from a recycler, each new tile placed after
 * relativeBackground, the last tile placed. ResetBackgrounds must run before any tile retires,
 * because it creates the recycler that CreateBackground uses through the static self set in Awake.
 * After a reset, each retiring background adds exactly one new tile to the end of the chain.
 */
using UnityEngine;
using System.Collections.Generic;
using MelvoVel.Foundation;
using System;

public class Backgrounds : MonoBehaviour {
    public GameObject backgroundParent;
    public Background baseBackground;
    public static Background relativeBackground;

    static Backgrounds self;
    public ObjectRecycler<Background> backgroundRecycler;
    bool initialize;

    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
    }

    public void ResetBackgrounds(Sprite backgroundSprite = null)
    {
        if (!initialize)
        {
            initialize = true;
            // The recycler is built only on the first reset; later resets reuse the same pool.
            backgroundRecycler = new ObjectRecycler<Background>(backgroundParent, baseBackground, 1);
        }

        // Every pooled tile is hidden first, so no tile from an earlier run stays visible.
        Loop(backgroundRecycler.GetObjectList(), background => background.SetActive(false));

        //Setting starting background for first use.
        relativeBackground = baseBackground;
        baseBackground.SetActive(true);

        if (backgroundSprite != null)
        {
            baseBackground.SetSprite(backgroundSprite);
        }

        // With a bound of 1, one extra tile goes right after baseBackground, so the chain starts
        // as two tiles.
        for (int i = 0; i < 1; i++)
        {
            Background background = backgroundRecycler.GetFreeObject();
            background.SetActive(true);
            background.SetPosition(relativeBackground, 0, 0);

            relativeBackground = background;

            if (backgroundSprite != null)
            {
                background.SetSprite(backgroundSprite);
            }
        }
        transform.position = VECTOR.V3_0;
    }


    //This event is once when background get destroyed
    public static void OnDestroyBackground(Background background)
    {
        CreateBackground();
    }

    static void CreateBackground()
    {
        Background back = self.backgroundRecycler.GetFreeObject();
        // The new tile is positioned from the current chain end and then becomes the new end, so
        // tiles keep extending in order.
        back.SetPosition(self.baseBackground, relativeBackground, 0, 0);
        back.SetActive(true);
        relativeBackground = back;
    } 

    public void Loop<T>(List<T> list, Action<T> run)
    {
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            run(list[i]);
        }
    }
}
