/*
 * Informational tip whose only handled button, BtnClose, calls onBack.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SeasonLimitedTip : BaseTip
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
