using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Typed forms of MonoBehaviour's name-based Invoke and coroutine calls.
/// </summary>
public static class MonoBehaviourExtensions
{
	public static void Invoke(this MonoBehaviour behaviour, Action method, float time)
	{
		behaviour.Invoke(method.Method.Name, time);
	}

	/// <summary>
	/// Cancels a pending call of the method before scheduling it again.
	/// </summary>
	public static void Reinvoke(this MonoBehaviour behaviour, Action method, float time)
	{
		behaviour.CancelInvoke(method.Method.Name);
		behaviour.Invoke(method.Method.Name, time);
	}

	public static void ReinvokeRepeating(this MonoBehaviour behaviour, Action method, float time, float repeatRate)
	{
		behaviour.CancelInvoke(method.Method.Name);
		behaviour.InvokeRepeating(method.Method.Name, time, repeatRate);
	}

	public static void CancelInvoke(this MonoBehaviour behaviour, Action method)
	{
		behaviour.CancelInvoke(method.Method.Name);
	}

	public static Coroutine StartCoroutine(this MonoBehaviour behaviour, Func<IEnumerator> method)
	{
		return behaviour.StartCoroutine(method.Method.Name);
	}

	/// <summary>
	/// Stops the running coroutine of that method, if any, and starts it anew.
	/// </summary>
	public static Coroutine RestartCoroutine(this MonoBehaviour behaviour, Func<IEnumerator> method)
	{
		behaviour.StopCoroutine(method.Method.Name);
		return behaviour.StartCoroutine(method.Method.Name);
	}
}
