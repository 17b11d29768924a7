// Stand-in for the LWF runtime (Lightweight SWF), a renderer that no registry serves here: it loads
// a movie's data through the loader it is given and keeps the frame the movie is sent to. It draws
// nothing.
using System;
using UnityEngine;

public class LWFObject : MonoBehaviour
{
    static Func<string, byte[]> dataLoader;

    public LWF.LWF lwf;

    public static void SetLoader(Func<string, byte[]> lwfDataLoader, Func<string, Texture2D> textureLoader)
    {
        dataLoader = lwfDataLoader;
    }

    /// <summary>
    /// Returns false, and leaves lwf null, when the data loader gives nothing back for path.
    /// </summary>
    public bool Load(string path, string texturePrefix, string fontPrefix, float zOffset, float zRate, int renderQueueOffset, Camera camera, bool autoUpdate)
    {
        if (dataLoader(path) == null)
        {
            return false;
        }
        lwf = new LWF.LWF();
        return true;
    }

    public void SetAutoUpdate(bool autoUpdate)
    {
    }

    public void FitForHeight(float height)
    {
    }

    public void UpdateLWF(float tick)
    {
    }

    public virtual void Update()
    {
    }
}

namespace LWF
{
    public class LWF
    {
        public Movie rootMovie = new Movie();
        public float width;

        public void Destroy()
        {
        }
    }

    public class Movie
    {
        public int currentFrame;
        public float scaleX = 1;
        public float x;

        public void GotoFrame(int frame)
        {
            currentFrame = frame;
        }

        public void Stop()
        {
        }
    }
}
