/*
 * Coroutine that waits the given seconds, then runs the action once.
 */
using System;
using System.Collections;
using UnityEngine;

public class DelayToInvoke : MonoBehaviour
{
    public static IEnumerator DelayToInvokeDo(Action action,float delaySeconds){
		yield return new WaitForSeconds(delaySeconds);
		action();
	}
}
