/*
 * Notice whose close button hides it through UIManager, using its own type and name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NetworkErrorTip : BaseTip
{
    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "BtnClose":
                UIManager.Instance.HideUI(uIType, uiName);
                break;
        }
    }
}
