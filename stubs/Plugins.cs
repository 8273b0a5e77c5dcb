// Small replacements for the plug-ins the scripts call: DOTween (DG.Tweening), Firebase Analytics,
// Unity UI Extensions' HorizontalScrollSnap, and a stand-in for the iOS review prompt
// (NativeReviewRequest).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutExpo }

    public delegate void TweenCallback();

    // With no frame loop a tween sets its end value at once, so it is complete from the start.
    public class Tweener
    {
        public Tweener SetEase(Ease ease) => this;
        public Tweener SetDelay(float delay) => this;

        public Tweener OnComplete(TweenCallback action)
        {
            action();
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            target.position = endValue;
            return new Tweener();
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            target.localPosition = endValue;
            return new Tweener();
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            target.localScale = endValue;
            return new Tweener();
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name, value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    // Keeps each event with its parameters in memory and prints it, instead of sending it.
    public static class FirebaseAnalytics
    {
        public const string EventSelectContent = "select_content";
        public static List<string> log = new List<string>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            log.Add(name + " " + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)));
            Debug.Log("Analytics: " + log.Last());
        }
    }
}

namespace UnityEngine.UI.Extensions
{
    // Its pages are its children; the host's swipe shows another one.
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int CurrentPage { get; private set; }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex >= 0 && screenIndex < transform.childCount) CurrentPage = screenIndex;
        }
    }
}

public static class NativeReviewRequest
{
    public static int requests;
    public static void RequestReview() => requests++;
}
