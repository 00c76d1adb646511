// Stand-in for the iTween tweening library: a small tween engine of its own, written from the
// calls the scripts make (Hash, EaseType, MoveTo, MoveBy, MoveUpdate, ScaleUpdate, FadeTo,
// FadeFrom, ShakePosition, PunchPosition, Stab, Stop). Each timed tween is an iTweenTween
// component on the tweened object, stepped in its Update with Time.deltaTime; when it ends, its
// `oncomplete` method name is sent to `oncompletetarget` (default: the tweened object) with
// `oncompleteparams`, and the component removes itself. MoveUpdate and ScaleUpdate act at once,
// in the caller's frame. Positions are transform.position, which is viewport space for GUI
// objects, so amounts are in viewport units. Easing defaults to linear when none is given.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        linear,
        easeInOutCubic,
        easeInCubic
    }

    /// <summary>Pairs of key and value, e.g. Hash("time", 1f, "alpha", 0f).</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    // ---- moves ----

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    /// <summary>Moves transform.position to `position` over `time` seconds.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3 to = (Vector3)args["position"];
        Vector3 from = Vector3.zero;
        iTweenTween tween = Add(target, "move", args);
        tween.begin = delegate { from = target.transform.position; };
        tween.apply = delegate (float f) { target.transform.position = from + (to - from) * f; };
    }

    /// <summary>
    /// Moves by `amount` over `time` seconds after `delay`. Each step adds only its own share of
    /// the amount, so other moves of the same object in the meantime (e.g. Translate) are kept.
    /// </summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Vector3 amount = (Vector3)args["amount"];
        float done = 0f;
        iTweenTween tween = Add(target, "move", args);
        tween.apply = delegate (float f)
        {
            target.transform.position += amount * (f - done);
            done = f;
        };
    }

    /// <summary>
    /// Called every frame with the time left: covers this frame's share of the remaining gap, so
    /// the object arrives when the time runs out even if the target moves (with 0.3 s left and a
    /// 0.1 s frame, a third of the gap). At or below one frame left it lands on the target.
    /// </summary>
    public static void MoveUpdate(GameObject target, Hashtable args)
    {
        Vector3 to = (Vector3)args["position"];
        float share = UpdateShare(Number(args, "time", 0f));
        Vector3 from = target.transform.position;
        target.transform.position = from + (to - from) * share;
    }

    /// <summary>As MoveUpdate, for transform.localScale; `x` and `y` are the target scale, z stays.</summary>
    public static void ScaleUpdate(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.localScale;
        Vector3 to = new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), from.z);
        float share = UpdateShare(Number(args, "time", 0f));
        target.transform.localScale = from + (to - from) * share;
    }

    private static float UpdateShare(float timeLeft)
    {
        return timeLeft > Time.deltaTime ? Time.deltaTime / timeLeft : 1f;
    }

    // ---- fades ----

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    /// <summary>
    /// Fades the colour alpha of every GUIText and GUITexture on the object and its children to
    /// `alpha` (or `amount`), each from the alpha it has when the fade starts.
    /// `ignoretimescale` is accepted and has no effect: the clock here is never scaled.
    /// </summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        float to = Number(args, args.Contains("alpha") ? "alpha" : "amount", 0f);
        List<Fader> faders = null;
        iTweenTween tween = Add(target, "fade", args);
        tween.begin = delegate
        {
            faders = Fader.Collect(target);
            foreach (Fader fader in faders)
            {
                fader.From = fader.Alpha;
                fader.To = to;
            }
        };
        tween.apply = delegate (float f)
        {
            foreach (Fader fader in faders)
            {
                fader.Step(f);
            }
        };
    }

    /// <summary>
    /// Sets the alpha of the object and its children to `alpha` at once, then fades each back to
    /// the alpha it had over `time` seconds.
    /// </summary>
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        float from = Number(args, "alpha", 0f);
        List<Fader> faders = Fader.Collect(target);
        foreach (Fader fader in faders)
        {
            fader.From = from;
            fader.To = fader.Alpha;
            fader.Alpha = from;
        }
        iTweenTween tween = Add(target, "fade", args);
        tween.apply = delegate (float f)
        {
            foreach (Fader fader in faders)
            {
                fader.Step(f);
            }
        };
    }

    // ---- shakes ----

    /// <summary>
    /// Shakes the object by a random offset of up to `amount` on each axis, shrinking to nothing
    /// over `time`; the offset is taken off again at every step, so the object ends where it
    /// would be without the shake.
    /// </summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Vector3 amount = (Vector3)args["amount"];
        Vector3 offset = Vector3.zero;
        iTweenTween tween = Add(target, "shake", args);
        tween.apply = delegate (float f)
        {
            float left = 1f - f;
            Vector3 next = new Vector3(UnityEngine.Random.Range(-amount.x, amount.x) * left,
                                       UnityEngine.Random.Range(-amount.y, amount.y) * left,
                                       UnityEngine.Random.Range(-amount.z, amount.z) * left);
            target.transform.position += next - offset;
            offset = next;
        };
    }

    /// <summary>
    /// Knocks the object by `amount` and lets it swing back and forth to rest over `time`
    /// (one and a half swings, dying out), ending where it started.
    /// </summary>
    public static void PunchPosition(GameObject target, Vector3 amount, float time)
    {
        Vector3 offset = Vector3.zero;
        iTweenTween tween = Add(target, "punch", Hash("time", time));
        tween.apply = delegate (float f)
        {
            Vector3 next = amount * (Mathf.Sin(f * Mathf.PI * 3f) * (1f - f));
            target.transform.position += next - offset;
            offset = next;
        };
    }

    // ---- sound ----

    /// <summary>
    /// There is no sound device: completes when the length of `audioclip` has passed.
    /// </summary>
    public static void Stab(GameObject target, Hashtable args)
    {
        AudioClip clip = (AudioClip)args["audioclip"];
        Hashtable timed = new Hashtable(args);
        timed["time"] = clip != null ? clip.length : 0f;
        iTweenTween tween = Add(target, "stab", timed);
        tween.apply = delegate (float f) { };
    }

    // ---- stopping ----

    /// <summary>Ends every tween on the object where it stands; no oncomplete is sent.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTweenTween tween in target.GetComponents<iTweenTween>())
        {
            tween.StopTween();
        }
    }

    // ---- shared ----

    internal static float Number(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    internal static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.easeInCubic:
                return t * t * t;
            case EaseType.easeInOutCubic:
                if (t < 0.5f)
                {
                    return 4f * t * t * t;
                }
                float u = 2f - 2f * t;
                return 1f - u * u * u / 2f;
            default:
                return t;
        }
    }

    /// <summary>
    /// Adds a tween of the given kind, first ending a running move or fade of the same object
    /// (a second move or fade takes over from the first).
    /// </summary>
    private static iTweenTween Add(GameObject target, string kind, Hashtable args)
    {
        if (kind == "move" || kind == "fade")
        {
            foreach (iTweenTween running in target.GetComponents<iTweenTween>())
            {
                if (running.kind == kind)
                {
                    running.StopTween();
                }
            }
        }
        iTweenTween tween = target.AddComponent<iTweenTween>();
        tween.kind = kind;
        tween.time = Number(args, "time", 0f);
        tween.delay = Number(args, "delay", 0f);
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        tween.onComplete = args.Contains("oncomplete") ? (string)args["oncomplete"] : null;
        tween.onCompleteTarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        tween.onCompleteParams = args.Contains("oncompleteparams") ? args["oncompleteparams"] : null;
        return tween;
    }

    /// <summary>The colour alpha of one GUIText or GUITexture.</summary>
    private class Fader
    {
        public GUIText Text;
        public GUITexture Texture;
        public float From;
        public float To;

        public static List<Fader> Collect(GameObject target)
        {
            List<Fader> faders = new List<Fader>();
            foreach (GUIText text in target.GetComponentsInChildren<GUIText>(true))
            {
                faders.Add(new Fader { Text = text });
            }
            foreach (GUITexture texture in target.GetComponentsInChildren<GUITexture>(true))
            {
                faders.Add(new Fader { Texture = texture });
            }
            return faders;
        }

        public float Alpha
        {
            get { return Text != null ? Text.color.a : Texture.color.a; }
            set
            {
                if (Text != null)
                {
                    Color c = Text.color;
                    c.a = value;
                    Text.color = c;
                }
                else
                {
                    Color c = Texture.color;
                    c.a = value;
                    Texture.color = c;
                }
            }
        }

        public void Step(float f)
        {
            // An element destroyed during the fade is left alone.
            if (Text == null && Texture == null)
            {
                return;
            }
            Alpha = From + (To - From) * f;
        }
    }
}

/// <summary>
/// One running tween (see iTween): waits `delay` seconds, then on its first step runs `begin`
/// (which reads the starting values) and each frame calls `apply` with the eased fraction of
/// `time` that has passed; at 1 it removes itself and sends `oncomplete`.
/// </summary>
public class iTweenTween : MonoBehaviour
{
    internal string kind;
    internal float time;
    internal float delay;
    internal iTween.EaseType easeType;
    internal Action begin;
    internal Action<float> apply;
    internal string onComplete;
    internal GameObject onCompleteTarget;
    internal object onCompleteParams;

    private float elapsed;
    private bool begun;
    private bool stopped;

    internal void StopTween()
    {
        stopped = true;
        Destroy(this);
    }

    private void Update()
    {
        if (stopped)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            if (begin != null)
            {
                begin();
            }
        }
        float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        apply(iTween.Ease(easeType, t));
        if (t >= 1f)
        {
            StopTween();
            if (onComplete != null)
            {
                onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
