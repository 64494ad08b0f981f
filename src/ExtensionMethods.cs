/*
 * Extension methods that let Transform, Image, ParticleSystem and GameObject call the tweening
 * helpers directly. Each one passes its arguments unchanged to TransformService or Actions. The
 * void methods pass an optional isDone callback along, while MoveTo and ChangeColor return
 * enumerators that are meant to be run as coroutines.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ExtensionMethods
{
  public static class Extensions
  {
    public static void Move(this Transform t, Vector3 localPosition, float duration, Action<bool> isDone = null) {
      TransformService.Move(t, localPosition, duration, isDone);
    }

    public static void Rotate(this Transform t, Quaternion localRotation, float duration, Action<bool> isDone = null) {
      TransformService.Rotate(t, localRotation, duration, isDone);
    }

    public static void Zoom(this Transform t, Vector3 localScale, float duration, Action<bool> isDone = null) {
      TransformService.Zoom(t, localScale, duration, isDone);
    }

    public static void Fade(this Image image, float alpha, float duration, Action<bool> isDone = null) {
      TransformService.Fade(image, alpha, duration, isDone);
    }

    public static void Fade(this ParticleSystem ps, float alpha, float duration, Action<bool> isDone = null) {
      TransformService.Fade(ps, alpha, duration, isDone);
    }

    public static IEnumerator MoveTo(this GameObject go, Vector3 localPosition, float duration) {
      return Actions.MoveTo(go, localPosition, duration);
    }

    public static IEnumerator ChangeColor(this GameObject go, Color color, float duration) {
      // Because this method is an iterator, GetComponent and ChangeColor run only when the
      // coroutine first advances, not when ChangeColor is called. It then just waits duration
      // seconds and does not check whether the colour change has finished.
      TransformService.ChangeColor(go.GetComponent<SpriteRenderer>(), color, duration);
      yield return new WaitForSeconds(duration);
    }
  }
}
