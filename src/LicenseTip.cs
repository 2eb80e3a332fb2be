/*
 * Informational tip whose only handled button, CloseBtn, calls onBack.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LicenseTip : BaseTip
{
    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "CloseBtn":
                onBack();
                break;
        }
    }
}
