// The game's UI base: a screen, popup or tip that UIManager shows and hides. No animation runs, so show and hide complete at once.
using System;
using UnityEngine;

public class BaseUI : MonoBehaviour
{
    public string uiName;
    public UIType uIType;
    //显示时是否独占（遮住下面的界面）
    public bool monopolistic;

    public bool isShow { get; protected set; }
    public bool hasFocus { get; protected set; }
    public bool isOccupied { get; protected set; }

    protected Action hideEvent;
    private Action showCompleteAction;
    private Action hideCompleteAction;

    public Transform trans
    {
        get { return transform; }
    }

    public virtual void show(Action showCompleteEvent, Action hideCompleteEvent, object data = null)
    {
        showCompleteAction = showCompleteEvent;
        hideEvent = hideCompleteEvent;
        isShow = true;
        gameObject.SetActive(true);
        ShowAnimationEnd();
    }

    public virtual void ShowAnimationEnd()
    {
        Action action = showCompleteAction;
        showCompleteAction = null;
        if (action != null)
        {
            action();
        }
    }

    public virtual void hide(Action hideCompleteEvent = null)
    {
        hideCompleteAction = hideCompleteEvent;
        isShow = false;
        // a popup or tip that closes itself leaves UIManager's stack, as HideUI would take it off
        if ((uIType == UIType.Popup || uIType == UIType.Tip) && UIManager.Instance != null)
        {
            UIManager.Instance.RemoveUI(uIType, uiName);
        }
        HideAnimationEnd();
    }

    public virtual void HideAnimationEnd()
    {
        gameObject.SetActive(false);
        Action action = hideCompleteAction;
        Action hideAction = hideEvent;
        hideCompleteAction = null;
        hideEvent = null;
        if (action != null)
        {
            action();
        }
        if (hideAction != null)
        {
            hideAction();
        }
    }

    public void setHideEvent(Action hideCompleteEvent)
    {
        hideEvent = hideCompleteEvent;
    }

    public virtual void onBack()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.HideUI(uIType, uiName);
        }
        else
        {
            hide(null);
        }
    }

    public virtual bool CanBack()
    {
        return true;
    }

    public virtual void GainFocus()
    {
        hasFocus = true;
    }

    public virtual void LoseFocus()
    {
        hasFocus = false;
    }

    public virtual void Occupied(string uiName)
    {
        isOccupied = true;
    }

    public virtual void ReleaseOccupied()
    {
        isOccupied = false;
    }

    public void testShowAnim()
    {
        show(null, null);
    }
}
