/*
 * Tip whose only handled button, BtnClose, calls onBack.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ServerCrashTip : BaseTip
{
    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "BtnClose":
                onBack();
                break;
        }
    }
}
