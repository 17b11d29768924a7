/*
 * Plays named clips from a single LWF timeline, where each clip is a frame range read from a CSV
 * through the required Csv2Flags component. Start or reloadImages loads the LWF data, builds the
 * name-to-range table, turns off LWF's own updating and stops the root movie. PlayAnimation
 * records a clip, its mode and an optional follow-up clip. Each Update works out the frame from
 * elapsed Time.time at 30 fps, jumps the root movie there and renders it with UpdateLWF(0). A
 * PlayOnce or Loop clip that runs past its end hands over to the queued clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LWF;

[RequireComponent(typeof(Csv2Flags))]
public class LwfSprite : LWFObject
{
    public enum AnimationType
    {
        None,
        Stop,
        PlayOnce,
        Loop
    }

    public string lwfImagePath;
    public string lwfBytes;
    public TextAsset csvFile;
    public int height;

    public AnimationType currAnimationType { get; set; }
    /// <summary>
    /// Maps each clip name to {start, start + length}, as built by SplitCsvGrid. The frame shown is
    /// start plus the elapsed frame count, so the first frame shown is start + 1.
    /// </summary>
    public Dictionary<string, int[]> lwfFlags;

    private static float FPS = 30;
    private float animationSecondsPerFrame = 1.0f/FPS;

    private string nextAnimation;
    private string currAnimation;
    private AnimationType nextAnimationType;
    private float animationStartTime;

    /// <summary>
    /// Csv2FlagsInit is given 2, so the CSV's first two lines are skipped. Auto update is off
    /// because UpdateFrame sets the frame itself.
    /// </summary>
    void Start()
    {
        setLoader();
        Load(lwfBytes, lwfImagePath, string.Empty, 0f, 1f, 0, null, true);

        Csv2Flags csv2Flags = GetComponent<Csv2Flags>();
        lwfFlags = csv2Flags.Csv2FlagsInit(csvFile, 2); //Skip first lines

        SetAutoUpdate(false);
        FitForHeight(height);
        lwf.rootMovie.Stop();

    }

    /// <summary>
    /// Destroys any existing LWF instance, then repeats the Start sequence, re-reading lwfBytes,
    /// lwfImagePath and csvFile.
    /// </summary>
    public void reloadImages()
    {
        if (lwf != null)
        {
            lwf.Destroy();
        }

        setLoader();
        Load(lwfBytes, lwfImagePath, string.Empty, 0f, 1f, 0, null, true);

        Csv2Flags csv2Flags = GetComponent<Csv2Flags>();
        lwfFlags = csv2Flags.Csv2FlagsInit(csvFile, 2); //Skip first lines

        SetAutoUpdate(false);
        FitForHeight(height);
        lwf.rootMovie.Stop();
    }

    /// <summary>
    /// Always clears any earlier queued clip and restarts timing from Time.time. animTypeNext is
    /// stored only when animFlagNext is non-null.
    /// </summary>
    public void PlayAnimation(string animFlag, AnimationType animType, string animFlagNext = null, AnimationType animTypeNext = AnimationType.None)
    {
        nextAnimation = null;
        nextAnimationType = AnimationType.None;

        currAnimation = animFlag;
        currAnimationType = animType;
        animationStartTime = Time.time;

        if (animFlagNext != null)
        {
            nextAnimation = animFlagNext;
            nextAnimationType = animTypeNext;
        }
    }

    /// <summary>
    /// Mirrors the movie by negating its X scale and moves it by lwf.width to offset the mirror.
    /// </summary>
    public void Flip(bool flip)
    {
        if (flip)
        {
            lwf.rootMovie.scaleX = -1;
            lwf.rootMovie.x = lwf.width;
        }
        else
        {
            lwf.rootMovie.scaleX = 1;
            lwf.rootMovie.x = 0;
        }

    }


    public override void Update()
    {
        UpdateFrame();
    }

    /// <summary>
    /// Returns early until an LWF is loaded and a clip has been played. A clip name missing from
    /// the CSV throws KeyNotFoundException at the lwfFlags lookup.
    /// </summary>
    public void UpdateFrame()
    {
        if (lwf == null)
        {
            return;
        }

        if (currAnimation == null)
        {
            return;
        }

        // Frames count from 1. For example, 0.05 s after PlayAnimation gives 1 + (int)(0.05 /
        // 0.0333) = 2.
        int currAnimFrame = 1 + (int)((Time.time - animationStartTime) / animationSecondsPerFrame);

        int nextAnimFrame = lwfFlags[currAnimation][0] + currAnimFrame;
        switch (currAnimationType)
        {
            case AnimationType.Stop:
                // Stop holds frame start + 1 however much time has passed.
                nextAnimFrame = lwfFlags[currAnimation][0] + 1;
                break;

            case AnimationType.PlayOnce:

                // With range {10, 20}, after 0.4 s the frame is 10 + 13 = 23 > 20. The queued clip
                // then starts with fresh timing and is drawn at once by the recursive call. With
                // nothing queued, the else branch holds frame 20.
                if (nextAnimation != null && nextAnimFrame > lwfFlags[currAnimation][1])
                {
                    PlayAnimation(nextAnimation, nextAnimationType);
                    UpdateFrame();
                    return;

                }
                else if (nextAnimFrame > lwfFlags[currAnimation][1])
                {
                    nextAnimFrame = lwfFlags[currAnimation][1];
                }
                break;

            case AnimationType.Loop:
                // Past its end, a Loop clip restarts by calling PlayAnimation again, which resets
                // the start time. A queued clip replaces it instead, and because this call passes
                // no next clip, the queue is cleared and that clip then loops on its own.
                if (nextAnimFrame > lwfFlags[currAnimation][1])
                {
                    string animFlagToPlay = currAnimation;
                    AnimationType animTypeToPlay = currAnimationType;
                    if (nextAnimation != null)
                    {
                        animFlagToPlay = nextAnimation;
                        animTypeToPlay = nextAnimationType;
                    }

                    PlayAnimation(animFlagToPlay, animTypeToPlay);
                    UpdateFrame();
                    return;
                }
                break;
            default:
                break;

        }

        lwf.rootMovie.GotoFrame(nextAnimFrame);
        UpdateLWF(0f);


    }

    /// <summary>
    /// Gives the fraction of the clip's length that has elapsed: seconds elapsed over (end - start)
    /// / 30. Range {10, 40} after 0.5 s gives 0.5 / 1.0 = 0.5. Values above 1 appear once a clip
    /// has run past its end.
    /// </summary>
    public float getCurrentAnimationPerc()
    {
        return (Time.time - animationStartTime)/((lwfFlags[currAnimation][1] - lwfFlags[currAnimation][0]) / FPS);
    }

    /// <summary>
    /// Registers delegates with LWFObject so that Load fetches bytes from TextAssets and textures
    /// from Texture2D assets under Resources by name. Each delegate returns null when the asset is
    /// missing or has another type.
    /// </summary>
    void setLoader()
    {

        Func<string, byte[]> LoadBytes = delegate(string name)
        {
            var file = Resources.Load(name) as TextAsset;
            if (file == null) return null;
            return file.bytes;
        };

        Func<string, Texture2D> LoadTexture2D = delegate(string name)
        {
            var file = Resources.Load(name) as Texture2D;
            if (file == null) return null;
            return file;
        };

        LWFObject.SetLoader(LoadBytes, LoadTexture2D);
    }








}
