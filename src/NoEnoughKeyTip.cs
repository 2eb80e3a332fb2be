/*
 * Notice whose Confirm button hides it through UIManager with its own type and name.
 */
using UnityEngine;

public class NoEnoughKeyTip : BaseTip
{
    public void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Confirm":
                UIManager.Instance.HideUI(uIType, uiName);
                break;
        }
    }
}
