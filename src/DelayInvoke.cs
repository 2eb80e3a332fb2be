// The game's delayed call: start() is a coroutine to run on a caller's object; delayDo() runs on a hidden object of its own.
using System;
using System.Collections;
using UnityEngine;

public class DelayInvoke : MonoBehaviour
{
    private static DelayInvoke runner;

    public static IEnumerator start(Action action, float sec)
    {
        return run(action, sec, false);
    }

    public static void delayDo(Action action, float sec, bool ignoreTimeScale = false)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("DelayInvoke");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            runner = go.AddComponent<DelayInvoke>();
        }
        runner.StartCoroutine(run(action, sec, ignoreTimeScale));
    }

    private static IEnumerator run(Action action, float sec, bool ignoreTimeScale)
    {
        if (ignoreTimeScale)
        {
            yield return new WaitForSecondsRealtime(sec);
        }
        else
        {
            yield return new WaitForSeconds(sec);
        }
        if (action != null)
        {
            action();
        }
    }
}
