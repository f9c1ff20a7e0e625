// Stand-in for the LeanTween library, which NuGet does not serve: only the calls that the scripts
// make. Moves are linear over the given time, driven each frame by a hidden object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal GameObject target;
    internal int axis;
    internal float from, to, time, elapsed;
    internal Action onComplete;

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time) => Move(gameObject, 0, to, time);

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time) => Move(gameObject, 2, to, time);

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(new LTDescr { time = delayTime, onComplete = callback });

    static LTDescr Move(GameObject gameObject, int axis, float to, float time) => Add(new LTDescr { target = gameObject, axis = axis, from = gameObject.transform.localPosition[axis], to = to, time = time });

    // A new scene has no driver yet: the tweens of the last one go with it.
    static LTDescr Add(LTDescr tween)
    {
        if (GameObject.Find("LeanTween") == null)
        {
            tweens.Clear();
            new GameObject("LeanTween").AddComponent<LeanTweenDriver>();
        }
        tweens.Add(tween);
        return tween;
    }

    internal static void Advance(float dt)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.elapsed += dt;
            float done = Math.Min(1, tween.elapsed / tween.time);
            if (tween.target != null)
            {
                Vector3 p = tween.target.transform.localPosition;
                float value = tween.from + (tween.to - tween.from) * done;
                tween.target.transform.localPosition = tween.axis == 0 ? new Vector3(value, p.y, p.z) : new Vector3(p.x, p.y, value);
            }
            if (done >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}

class LeanTweenDriver : MonoBehaviour
{
    void Update()
    {
        LeanTween.Advance(Time.deltaTime);
    }
}
