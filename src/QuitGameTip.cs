/*
 * Confirms leaving the game: Yes calls Application.Quit, which does nothing in the Unity editor,
 * and No calls onBack.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuitGameTip : BaseTip
{
    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "YesBtn":
                Application.Quit();
                break;
            case "NoBtn":
                onBack();
                break;
        }
    }
}
