// Stands in for DOTween (DG.Tweening) with its UI and TextMesh Pro modules: tweens are plain objects that never run.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InOutCubic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { FastBeyond360 }

    public abstract class Tween
    {
        public object target;
    }

    public class Tweener : Tween
    {
        internal Tweener(object target) { this.target = target; }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Returns null, so a coroutine that yields it resumes after one frame instead of waiting
        /// for the tween to finish.
        /// </summary>
        public static YieldInstruction WaitForCompletion(this Tween t) { return null; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Each shortcut only records its target and ignores the end value and duration, so the
        /// transform never changes, unlike DOTween, which animates it.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) { return new Tweener(target); }
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) { return new Tweener(target); }
        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration) { return new Tweener(target); }
        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration) { return new Tweener(target); }
        public static Tweener DOScale(this Transform target, float endValue, float duration) { return new Tweener(target); }
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) { return new Tweener(target); }
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode) { return new Tweener(target); }
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) { return new Tweener(target); }
        public static int DOKill(this Component target) { return 0; }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration) { return new Tweener(target); }
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) { return new Tweener(target); }
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration) { return new Tweener(target); }
    }
}
