/*
 * Coroutine helpers that take an image's alpha, an object's local position or its local scale from
 * the current value to a target over the given number of seconds. Each one steps by Time.deltaTime
 * once per frame and sets the exact target at the end. The two void helpers start FadeTo or
 * Zooming on the given MonoBehaviour; MoveTo has to be started by the caller.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Actions
{
	public static IEnumerator FadeTo(Image image, float alpha, float duration)
	{
		float start = image.color.a;
		// A duration of 0 or less skips the loop and sets the target at once. Fading alpha from 1
		// to 0 over 1 second, a frame at t = 0.25 sets 0.75.
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			SetAlpha(image, Mathf.Lerp(start, alpha, t / duration));
			yield return null;
		}
		SetAlpha(image, alpha);
	}

	public static IEnumerator MoveTo(GameObject go, Vector3 localPosition, float duration)
	{
		Vector3 start = go.transform.localPosition;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			go.transform.localPosition = Vector3.Lerp(start, localPosition, t / duration);
			yield return null;
		}
		go.transform.localPosition = localPosition;
	}

	public static void FadeTo(MonoBehaviour runner, Image image, float alpha, float duration)
	{
		runner.StartCoroutine(FadeTo(image, alpha, duration));
	}

	public static void ZoomTo(MonoBehaviour runner, GameObject go, Vector3 localScale, float duration)
	{
		runner.StartCoroutine(Zooming(go, localScale, duration));
	}

	private static IEnumerator Zooming(GameObject go, Vector3 localScale, float duration)
	{
		Vector3 start = go.transform.localScale;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			go.transform.localScale = Vector3.Lerp(start, localScale, t / duration);
			yield return null;
		}
		go.transform.localScale = localScale;
	}

	// Alpha targets a little past 0 or 1 make the fade reach its end early; the colour keeps 0..1.
	private static void SetAlpha(Image image, float alpha)
	{
		Color c = image.color;
		c.a = Mathf.Clamp01(alpha);
		image.color = c;
	}
}
